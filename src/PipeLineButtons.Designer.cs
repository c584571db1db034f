namespace Quad
{
    partial class PipeLineButtons
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ChannelAssign = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.b_Starboard = new System.Windows.Forms.Button();
            this.b_Centre = new System.Windows.Forms.Button();
            this.b_Port = new System.Windows.Forms.Button();
            this.b_Aux = new System.Windows.Forms.Button();
            this.Tip = new System.Windows.Forms.ToolTip(this.components);
            this.b_CheckConnections = new System.Windows.Forms.Button();
            this.b_Stop = new System.Windows.Forms.Button();
            this.b_Start = new System.Windows.Forms.Button();
            this.StartStop = new System.Windows.Forms.GroupBox();
            this.b_LockChans = new System.Windows.Forms.CheckBox();
            this.ButtonTimer = new System.Windows.Forms.Timer(this.components);
            this.TestConnectSeq = new System.Windows.Forms.Timer(this.components);
            this.ChannelAssign.SuspendLayout();
            this.StartStop.SuspendLayout();
            this.SuspendLayout();
            // 
            // ChannelAssign
            // 
            this.ChannelAssign.Controls.Add(this.label10);
            this.ChannelAssign.Controls.Add(this.label9);
            this.ChannelAssign.Controls.Add(this.label8);
            this.ChannelAssign.Controls.Add(this.label7);
            this.ChannelAssign.Controls.Add(this.b_Starboard);
            this.ChannelAssign.Controls.Add(this.b_Centre);
            this.ChannelAssign.Controls.Add(this.b_Port);
            this.ChannelAssign.Controls.Add(this.b_Aux);
            this.ChannelAssign.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ChannelAssign.Location = new System.Drawing.Point(23, 3);
            this.ChannelAssign.Name = "ChannelAssign";
            this.ChannelAssign.Size = new System.Drawing.Size(462, 66);
            this.ChannelAssign.TabIndex = 10;
            this.ChannelAssign.TabStop = false;
            this.ChannelAssign.Text = "Camera Selection";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label10.Location = new System.Drawing.Point(195, 46);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(62, 13);
            this.label10.TabIndex = 7;
            this.label10.Text = "Starboard";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label9.Location = new System.Drawing.Point(42, 46);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(30, 13);
            this.label9.TabIndex = 6;
            this.label9.Text = "Port";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label8.Location = new System.Drawing.Point(120, 46);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(44, 13);
            this.label8.TabIndex = 5;
            this.label8.Text = "Centre";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label7.Location = new System.Drawing.Point(394, 46);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(28, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "Aux";
            // 
            // b_Starboard
            // 
            this.b_Starboard.Location = new System.Drawing.Point(188, 19);
            this.b_Starboard.Name = "b_Starboard";
            this.b_Starboard.Size = new System.Drawing.Size(77, 20);
            this.b_Starboard.TabIndex = 3;
            this.b_Starboard.Text = "N/A";
            this.Tip.SetToolTip(this.b_Starboard, "Assign a video channel to the Starboard side with this Control");
            this.b_Starboard.UseVisualStyleBackColor = true;
            this.b_Starboard.Click += new System.EventHandler(this.b_Starboard_Click);
            // 
            // b_Centre
            // 
            this.b_Centre.Location = new System.Drawing.Point(105, 19);
            this.b_Centre.Name = "b_Centre";
            this.b_Centre.Size = new System.Drawing.Size(77, 20);
            this.b_Centre.TabIndex = 2;
            this.b_Centre.Text = "N/A";
            this.Tip.SetToolTip(this.b_Centre, "Assign a video channel to the Centre side with this Control");
            this.b_Centre.UseVisualStyleBackColor = true;
            this.b_Centre.Click += new System.EventHandler(this.b_Centre_Click);
            // 
            // b_Port
            // 
            this.b_Port.Location = new System.Drawing.Point(22, 19);
            this.b_Port.Name = "b_Port";
            this.b_Port.Size = new System.Drawing.Size(77, 20);
            this.b_Port.TabIndex = 1;
            this.b_Port.Text = "N/A";
            this.Tip.SetToolTip(this.b_Port, "Assign a video channel to the Port side with this Control");
            this.b_Port.UseVisualStyleBackColor = true;
            this.b_Port.Click += new System.EventHandler(this.b_Port_Click);
            // 
            // b_Aux
            // 
            this.b_Aux.Location = new System.Drawing.Point(370, 19);
            this.b_Aux.Name = "b_Aux";
            this.b_Aux.Size = new System.Drawing.Size(77, 20);
            this.b_Aux.TabIndex = 0;
            this.b_Aux.Text = "N/A";
            this.Tip.SetToolTip(this.b_Aux, "Auxillary Channel Selection");
            this.b_Aux.UseVisualStyleBackColor = true;
            this.b_Aux.Click += new System.EventHandler(this.b_Aux_Click);
            // 
            // b_CheckConnections
            // 
            this.b_CheckConnections.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b_CheckConnections.Location = new System.Drawing.Point(23, 86);
            this.b_CheckConnections.Name = "b_CheckConnections";
            this.b_CheckConnections.Size = new System.Drawing.Size(116, 23);
            this.b_CheckConnections.TabIndex = 8;
            this.b_CheckConnections.Text = "Test Connections";
            this.Tip.SetToolTip(this.b_CheckConnections, "Auxillary Channel Selection");
            this.b_CheckConnections.UseVisualStyleBackColor = true;
            this.b_CheckConnections.Click += new System.EventHandler(this.b_CheckConnections_Click);
            // 
            // b_Stop
            // 
            this.b_Stop.Image = Quad.Properties.Resources.STOP;
            this.b_Stop.Location = new System.Drawing.Point(7, 83);
            this.b_Stop.Name = "b_Stop";
            this.b_Stop.Size = new System.Drawing.Size(113, 56);
            this.b_Stop.TabIndex = 3;
            this.Tip.SetToolTip(this.b_Stop, "Stop Recording");
            this.b_Stop.UseVisualStyleBackColor = true;
            this.b_Stop.Click += new System.EventHandler(this.b_Stop_Click);
            // 
            // b_Start
            // 
            this.b_Start.Image = Quad.Properties.Resources.REC2;
            this.b_Start.Location = new System.Drawing.Point(6, 19);
            this.b_Start.Name = "b_Start";
            this.b_Start.Size = new System.Drawing.Size(114, 56);
            this.b_Start.TabIndex = 2;
            this.b_Start.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.Tip.SetToolTip(this.b_Start, "Start Recording");
            this.b_Start.UseVisualStyleBackColor = true;
            this.b_Start.Click += new System.EventHandler(this.b_Start_Click);
            // 
            // StartStop
            // 
            this.StartStop.Controls.Add(this.b_Stop);
            this.StartStop.Controls.Add(this.b_Start);
            this.StartStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StartStop.Location = new System.Drawing.Point(491, 3);
            this.StartStop.Name = "StartStop";
            this.StartStop.Size = new System.Drawing.Size(134, 145);
            this.StartStop.TabIndex = 11;
            this.StartStop.TabStop = false;
            this.StartStop.Text = "Start Stop";
            // 
            // b_LockChans
            // 
            this.b_LockChans.Appearance = System.Windows.Forms.Appearance.Button;
            this.b_LockChans.AutoSize = true;
            this.b_LockChans.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b_LockChans.Location = new System.Drawing.Point(179, 86);
            this.b_LockChans.Name = "b_LockChans";
            this.b_LockChans.Size = new System.Drawing.Size(101, 23);
            this.b_LockChans.TabIndex = 12;
            this.b_LockChans.Text = "Lock Channels";
            this.b_LockChans.UseVisualStyleBackColor = true;
            this.b_LockChans.CheckedChanged += new System.EventHandler(this.b_LockChans_CheckedChanged);
            // 
            // ButtonTimer
            // 
            this.ButtonTimer.Interval = 500;
            this.ButtonTimer.Tick += new System.EventHandler(this.ButtonTimer_Tick);
            // 
            // TestConnectSeq
            // 
            this.TestConnectSeq.Interval = 1000;
            this.TestConnectSeq.Tick += new System.EventHandler(this.TestConnectSeq_Tick);
            // 
            // PipeLineButtons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.b_LockChans);
            this.Controls.Add(this.b_CheckConnections);
            this.Controls.Add(this.StartStop);
            this.Controls.Add(this.ChannelAssign);
            this.Name = "PipeLineButtons";
            this.Size = new System.Drawing.Size(631, 166);
            this.ChannelAssign.ResumeLayout(false);
            this.ChannelAssign.PerformLayout();
            this.StartStop.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.GroupBox ChannelAssign;
        public System.Windows.Forms.Button b_Starboard;
        public System.Windows.Forms.Button b_Centre;
        public System.Windows.Forms.Button b_Port;
        public System.Windows.Forms.Button b_Aux;
        private System.Windows.Forms.ToolTip Tip;
        private System.Windows.Forms.GroupBox StartStop;
        public System.Windows.Forms.Button b_Stop;
        public System.Windows.Forms.Button b_Start;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        public System.Windows.Forms.Button b_CheckConnections;
        public System.Windows.Forms.CheckBox b_LockChans;
        private System.Windows.Forms.Timer ButtonTimer;
        private System.Windows.Forms.Timer TestConnectSeq;
    }
}
