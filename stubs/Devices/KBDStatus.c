/* Stand-in for the terminal's native keypad driver KBDStatus.dll: it keeps the alpha, yellow
   and blue mode flags in memory. Set stores the flag and returns true, Get returns what was set. */
static int AlphaMode, YellowMode, BlueMode;

int DLKBD_GetAlphaMode(void) { return AlphaMode; }
int DLKBD_SetAlphaMode(int OnOrOff) { AlphaMode = OnOrOff; return 1; }
int DLKBD_GetYellowMode(void) { return YellowMode; }
int DLKBD_SetYellowMode(int OnOrOff) { YellowMode = OnOrOff; return 1; }
int DLKBD_GetBlueMode(void) { return BlueMode; }
int DLKBD_SetBlueMode(int OnOrOff) { BlueMode = OnOrOff; return 1; }
