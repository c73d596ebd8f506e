/* Stand-in for the iOS native plugin that SDK.cs imports as "__Internal" (share sheet, SDK start,
 * community page). Nothing is shown here: each call is recorded, and _Calls returns the record,
 * one call a line. */
#include <stdio.h>
#include <string.h>

static char calls[8192];

static void record(const char *line) {
	if (strlen(calls) + strlen(line) + 2 < sizeof calls) {
		strcat(calls, line);
		strcat(calls, "\n");
	}
}

void _Share(const char *text, const char *url) {
	char line[1024];
	snprintf(line, sizeof line, "_Share %s %s", text ? text : "", url ? url : "");
	record(line);
}

void _InitSDK(void) { record("_InitSDK"); }

void _ShowGSD(void) { record("_ShowGSD"); }

const char *_Calls(void) { return calls; }

void _ClearCalls(void) { calls[0] = 0; }
