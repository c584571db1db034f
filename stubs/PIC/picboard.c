/*
 * Stand-in for the PIC board that Quad drives on its serial port (PIC.cs): the board itself, its
 * two-line LCD, its USB switch, its four LEDs and its 12-volt camera power can't be had here.
 * It makes a pseudo-terminal, links its slave at the port's name as Mono opens it ("COM1" in the
 * working folder unless a path is given), decodes every byte that PIC.cs writes and keeps the
 * board's state in the file pic-board.txt in the working folder, rewritten on each change: the
 * recorder stand-in (stubs/GetMPGDll) reads the USB channel there, and a person can read the LCD.
 * Each change but the clock's (LCD line 2) is also printed.
 *
 * Protocol: 0x0C clears the LCD; 0x01 or 0x02, two position bytes, then up to 20 characters write
 * LCD line 1 or 2; 0x80, 0x81 and 0x82 followed by a channel mask (1, 2, 4, 8) switch the USB,
 * the 12-volt power and the LEDs.
 *
 * Usage: picboard [port]
 */
#define _GNU_SOURCE
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>

static const char *port = "COM1";
static char lcd[2][21];
static int masks[3]; /* USB, 12-volt power, LEDs */
static const char *maskNames[3] = { "USB", "POWER", "LED" };

static void channels(char *out, int mask)
{
    int i;
    strcpy(out, mask ? "" : "0");
    for (i = 0; i < 4; i++)
        if (mask & (1 << i))
            sprintf(out + strlen(out), "%s%d", *out ? " " : "", i + 1);
}

static void save(void)
{
    char list[3][16];
    int i;
    FILE *f = fopen("pic-board.txt.new", "w");
    for (i = 0; i < 3; i++)
        channels(list[i], masks[i]);
    fprintf(f, "LCD1 %s\nLCD2 %s\nUSB %s\nPOWER %s\nLED %s\n", lcd[0], lcd[1], list[0], list[1], list[2]);
    fclose(f);
    rename("pic-board.txt.new", "pic-board.txt");
}

static void stop(int sig)
{
    unlink(port);
    _exit(0);
}

int main(int argc, char **argv)
{
    struct termios raw;
    unsigned char c;
    int master, command = 0, header = 0, text = -1, line = 0;
    char list[16], written[21];

    if (argc > 1)
        port = argv[1];
    master = posix_openpt(O_RDWR | O_NOCTTY);
    if (master < 0 || grantpt(master) || unlockpt(master)) {
        perror("picboard: pseudo-terminal");
        return 1;
    }
    /* Held open so that the master reads on while Quad opens and closes the port */
    int slave = open(ptsname(master), O_RDWR | O_NOCTTY);
    tcgetattr(slave, &raw);
    cfmakeraw(&raw);
    tcsetattr(slave, TCSANOW, &raw);
    unlink(port);
    if (symlink(ptsname(master), port)) {
        perror("picboard: link");
        return 1;
    }
    signal(SIGTERM, stop);
    signal(SIGINT, stop);
    setvbuf(stdout, NULL, _IOLBF, 0);
    save();
    printf("PIC board on %s (%s)\n", port, ptsname(master));

    while (read(master, &c, 1) == 1) {
        if (text >= 0 && c >= 0x20 && c < 0x7F && text < 20) {
            written[text++] = c;
            if (text < 20)
                continue;
        }
        if (text >= 0) {
            /* the line ends after 20 characters, or at the next command (none are sent before
               PIC.cs has written that line once) */
            written[text] = 0;
            if (text > 0 && strcmp(written, lcd[line])) {
                strcpy(lcd[line], written);
                save();
                if (line == 0)
                    printf("LCD line 1: %s\n", lcd[0]);
            }
            text = -1;
            if (c >= 0x20 && c < 0x7F)
                continue;
        }
        if (header) {
            if (!--header)
                text = 0;
        } else if (command) {
            masks[command - 0x80] = c;
            save();
            channels(list, c);
            printf("%s: %s\n", maskNames[command - 0x80], list);
            command = 0;
        } else if (c == 0x0C) {
            memset(lcd, 0, sizeof lcd);
            save();
            printf("LCD cleared\n");
        } else if (c == 0x01 || c == 0x02) {
            line = c - 1;
            header = 2;
        } else if (c >= 0x80 && c <= 0x82) {
            command = c;
        }
    }
    return 0;
}
