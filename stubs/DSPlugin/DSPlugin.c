/*
 * Stand-in for the outside Dolby audio plug-in (not the real thing), written from its caller's
 * DllImports (DolbyController): a device that is always there, keeps the profile it is given and
 * switches its session on and off. No sound is processed. Built into libDSPlugin.so.
 */

static int sessionActive = 0;
static int profile = -1;

/* The device is there. An int: .NET reads a bool return as a 4-byte BOOL. */
int isAvailable(void) { return 1; }

/* Starts the device with its session on; succeeds (0). */
int initialize(void) { sessionActive = 1; return 0; }

/* Keeps the profile. */
int setProfile(int profileid) { profile = profileid; return 0; }

/* Switches the session off. */
int suspendSession(void) { sessionActive = 0; return 0; }

/* Switches the session on. */
int restartSession(void) { sessionActive = 1; return 0; }

/* Stops the device: session off, no profile. */
void release(void) { sessionActive = 0; profile = -1; }

/* For a test: the profile last set (-1 for none). */
int getProfile(void) { return profile; }

/* For a test: 1 while the session is on, else 0. */
int isSessionActive(void) { return sessionActive; }
