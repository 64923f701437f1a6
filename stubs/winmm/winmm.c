/*
 * Stand-in for Windows' winmm.dll sound output, which Mono on Linux doesn't have:
 * PlaySound plays nothing and reports success. Built into libwinmm.so beside
 * CoIPManager.exe and CoIPPlayer.exe, where Mono finds it for [DllImport("winmm.dll")].
 */
int PlaySound(const char *name, void *module, unsigned int flags)
{
	return 1;
}
