/*
 * Stand-in for GetMPGDll.dll, the driver of the recorder ("73fifty") that the PIC board switches
 * onto the USB, one per channel (imported by _3fifty.cs). The device can't be had here: each
 * channel's recorder is a folder, 73fifty/1 ... 73fifty/4 in the working folder, and the channel
 * now on the USB is the one that the PIC board stand-in (stubs/PIC) keeps in pic-board.txt.
 * Video (stream) files are the folder's *.mpg files, image (data) files its other files, listed in
 * name order and named without their extension (the recorder names them ddmmyyhhmmss).
 * Built as libGetMPGDll.so, which Mono loads for [DllImport("GetMPGDll.dll")].
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define SECTOR 512
#define VIDEO_RATE 80 /* tenths of a Mbps */

typedef struct { uint8_t VideoRate, VideoResolution, AudioRate; } videoAudioRate;
typedef struct { uint8_t second, minute, hour, mday, mon, yearLSB, yearMSB; } timeStamp;

static FILE *videoFrom, *videoTo, *dataFile;
static char videoToPath[4096];
static long videoSize, videoCopied;
static int listVideo, listed;

/* The channel of the recorder now on the USB, with its folder; 0 when there is none */
static int recorder(char *dir)
{
    char line[128];
    int usb = 0;
    struct stat st;
    FILE *f = fopen("pic-board.txt", "r");

    if (f) {
        while (fgets(line, sizeof line, f))
            sscanf(line, "USB %d", &usb);
        fclose(f);
    }
    sprintf(dir, "73fifty/%d", usb);
    return usb > 0 && stat(dir, &st) == 0 && S_ISDIR(st.st_mode) ? usb : 0;
}

static int isVideo(const char *name)
{
    size_t n = strlen(name);
    return n > 4 && strcmp(name + n - 4, ".mpg") == 0;
}

static int ofKind(const struct dirent *e)
{
    return e->d_name[0] != '.' && e->d_type == DT_REG && isVideo(e->d_name) == listVideo;
}

/* Finds a video or data file by its place in the list or, where stem is given, by its name.
   Fills path and, where given, name (without extension) and st; sets listed to the count. */
static int find(int video, long index, const char *stem, char *path, char *name, struct stat *st)
{
    char dir[64];
    struct dirent **list;
    int i, n, found = 0;

    listed = 0;
    if (!recorder(dir))
        return 0;
    listVideo = video;
    n = scandir(dir, &list, ofKind, alphasort);
    for (i = 0; i < n; i++) {
        char base[256];
        char *dot;
        strcpy(base, list[i]->d_name);
        if ((dot = strrchr(base, '.')) != NULL)
            *dot = 0;
        if (!found && (stem ? strcmp(stem, base) == 0 : i == index)) {
            found = 1;
            sprintf(path, "%s/%s", dir, list[i]->d_name);
            if (name)
                strcpy(name, base);
            if (st)
                stat(path, st);
        }
        free(list[i]);
    }
    if (n >= 0) {
        free(list);
        listed = n;
    }
    return found;
}

static int count(int video)
{
    char path[4096];
    find(video, -1, NULL, path, NULL, NULL);
    return listed;
}

static void stamp(time_t t, timeStamp *ts)
{
    struct tm tm;
    localtime_r(&t, &tm);
    ts->second = tm.tm_sec;
    ts->minute = tm.tm_min;
    ts->hour = tm.tm_hour;
    ts->mday = tm.tm_mday;
    ts->mon = tm.tm_mon + 1;
    ts->yearLSB = (tm.tm_year + 1900) & 0xFF;
    ts->yearMSB = (tm.tm_year + 1900) >> 8;
}

static void closeAll(void)
{
    if (videoFrom)
        fclose(videoFrom);
    if (videoTo)
        fclose(videoTo);
    if (dataFile)
        fclose(dataFile);
    videoFrom = videoTo = dataFile = NULL;
}

void EXTDisConnect(void)
{
    closeAll();
}

short EXTconnect(short *Drive)
{
    char dir[64];
    *Drive = recorder(dir);
    return 0;
}

short EXTMainGetNumberofStreamFiles(short *fileCnt)
{
    *fileCnt = count(1);
    return 0;
}

int32_t EXTMainGetStreamFileInformation(uint32_t index, char *pFileName, uint32_t *pFileHandle, uint8_t *pStatus,
                                        uint32_t *pLength, videoAudioRate *rate, uint8_t *pBCSystem, timeStamp *ts)
{
    char path[4096];
    struct stat st;

    if (!find(1, index, NULL, path, pFileName, &st))
        return 1;
    *pFileHandle = index;
    *pStatus = 0;
    *pBCSystem = 0;
    rate->VideoRate = VIDEO_RATE;
    rate->VideoResolution = 0;
    rate->AudioRate = 0;
    /* fiftieths of a second at the video rate */
    *pLength = (uint32_t)(st.st_size * 50 / (VIDEO_RATE * 100000L / 8));
    stamp(st.st_mtime, ts);
    return 0;
}

int32_t EXTMainGetNumberOfDataFiles(int32_t *NumFilePtr)
{
    *NumFilePtr = count(0);
    return 0;
}

int32_t EXTMainGetDataFileInformation(uint32_t index, char *pFileName, uint32_t *pFileHandle, uint8_t *pStatus,
                                      int32_t *pLength, timeStamp *ts)
{
    char path[4096];
    struct stat st;

    if (!find(0, index, NULL, path, pFileName, &st))
        return 1;
    *pFileHandle = index;
    *pStatus = 0;
    *pLength = (int32_t)st.st_size;
    stamp(st.st_mtime, ts);
    return 0;
}

short EXTgetFileInit(char *fiftyFile, char *DestPath, int64_t *dwPhys)
{
    char path[4096];
    struct stat st;
    char *c;

    closeAll();
    if (!find(1, 0, fiftyFile, path, NULL, &st) || !(videoFrom = fopen(path, "rb")))
        return 1;
    snprintf(videoToPath, sizeof videoToPath, "%s%s.mpg", DestPath, fiftyFile);
    for (c = videoToPath; *c; c++)
        if (*c == '\\')
            *c = '/';
    videoSize = st.st_size;
    videoCopied = 0;
    *dwPhys = (st.st_size + SECTOR - 1) / SECTOR;
    return 0;
}

short EXTgetFile(uint8_t *state, short *PctRead)
{
    char block[SECTOR];
    size_t n;

    if (!videoFrom || (!videoTo && !(videoTo = fopen(videoToPath, "wb"))))
        return 1;
    n = fread(block, 1, SECTOR, videoFrom);
    if (ferror(videoFrom) || fwrite(block, 1, n, videoTo) != n)
        return 1;
    videoCopied += n;
    *PctRead = videoSize ? (short)(100 * videoCopied / videoSize) : 100;
    if (videoCopied >= videoSize) {
        *state = 1;
        if (fclose(videoTo))
            return 1;
        fclose(videoFrom);
        videoFrom = videoTo = NULL;
    }
    return 0;
}

short EXTMainOpenDataFile(char *pFileName, uint8_t rw, uint32_t *fhandle)
{
    char path[4096];

    if (dataFile)
        fclose(dataFile);
    dataFile = NULL;
    if (!find(0, 0, pFileName, path, NULL, NULL) || !(dataFile = fopen(path, "rb")))
        return 1;
    *fhandle = 1;
    return 0;
}

short EXTMainReadDataFile(uint32_t fileHandle, int32_t dataBufferSize, uint8_t *pVbDataBuffer)
{
    size_t n;

    if (!dataFile)
        return 1;
    n = fread(pVbDataBuffer + 4, 1, dataBufferSize, dataFile);
    pVbDataBuffer[0] = n & 0xFF;
    pVbDataBuffer[1] = (n >> 8) & 0xFF;
    pVbDataBuffer[2] = pVbDataBuffer[3] = 0;
    return n == (size_t)dataBufferSize ? 0 : 1;
}

static int16_t delete(int video, char *pFileName)
{
    char path[4096];
    return find(video, 0, pFileName, path, NULL, NULL) && remove(path) == 0 ? 1 : 0;
}

int16_t EXTMainDeleteStreamFileEx(uint8_t Dev, char *pFileName)
{
    return delete(1, pFileName);
}

int16_t EXTMainDeleteDataFileEx(uint8_t Dev, char *pFileName)
{
    return delete(0, pFileName);
}
