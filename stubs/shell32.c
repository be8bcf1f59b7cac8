/* Stand-in for shell32.dll's SHGetFileInfo, which Windows has and these machines don't.
   Built as libshell32.so beside the program on any OS but Windows. Under Mono an icon
   handle is a libgdiplus image, so hIcon gets a blank 16x16 bitmap: every file and
   folder shows the same blank icon. */
#include <stdint.h>
#include <stddef.h>

typedef struct { uint32_t version; void *callback; int suppressThread; int suppressCodecs; } GdiplusStartupInput;
int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);

#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

static unsigned char blank[16 * 16 * 4];

uintptr_t SHGetFileInfo(const void *path, uint32_t attributes, void **info, uint32_t size, uint32_t flags)
{
	static uintptr_t token = 0;
	GdiplusStartupInput input = { 1, NULL, 0, 0 };
	if (token == 0) GdiplusStartup(&token, &input, NULL);
	info[0] = NULL;
	GdipCreateBitmapFromScan0(16, 16, 16 * 4, PIXEL_FORMAT_32BPP_ARGB, blank, &info[0]);
	return 1;
}
