/* Stand-in for user32.dll's DestroyIcon, which Windows has and these machines don't.
   Built as libuser32.so beside the program on any OS but Windows. Under Mono an icon
   handle is a libgdiplus image (see shell32.c), so destroying it disposes of that image. */
int GdipDisposeImage(void *image);

int DestroyIcon(void *icon)
{
	return GdipDisposeImage(icon) == 0;
}
