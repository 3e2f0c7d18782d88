/* Stand-in for the native TDataMaster analytics library (libTDataMaster.so) that src/TDM/TDataMaster.cs
 * calls. Every call but tdm_get_uid appends one line "name<TAB>uid<TAB>arg<TAB>..." to the file named by
 * the environment variable TDM_LOG (read at each call), else to "tdm.log" in the current folder.
 * Encoded buffers (UserInfo, CustomInfo) are written as lowercase hex, bools as 1/0.
 * The device uid: 32 random hex digits, made once and kept in "tdm.uid" beside the log. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char uid[33];

static const char *log_path(void)
{
	const char *p = getenv("TDM_LOG");
	return p && *p ? p : "tdm.log";
}

const char *tdm_get_uid(void)
{
	if (uid[0])
		return uid;
	const char *log = log_path(), *slash = strrchr(log, '/');
	char path[4096];
	snprintf(path, sizeof path, "%.*stdm.uid", slash ? (int)(slash - log + 1) : 0, log);
	FILE *f = fopen(path, "r");
	if (f) {
		if (fscanf(f, "%32s", uid) != 1)
			uid[0] = 0;
		fclose(f);
	}
	if (strlen(uid) != 32) {
		unsigned char b[16];
		f = fopen("/dev/urandom", "rb");
		if (!f || fread(b, 1, 16, f) != 16)
			abort();
		fclose(f);
		for (int i = 0; i < 16; i++)
			sprintf(uid + 2 * i, "%02x", b[i]);
		if ((f = fopen(path, "w"))) {
			fputs(uid, f);
			fclose(f);
		}
	}
	return uid;
}

static FILE *begin(const char *name)
{
	const char *id = tdm_get_uid();
	FILE *f = fopen(log_path(), "a");
	fprintf(f, "%s\t%s", name, id);
	return f;
}

static void end(FILE *f)
{
	fputc('\n', f);
	fclose(f);
}

static void hex(FILE *f, const unsigned char *data, int len)
{
	fputc('\t', f);
	for (int i = 0; i < len; i++)
		fprintf(f, "%02x", data[i]);
}

void tdm_set_log(int level)
{
	FILE *f = begin("set_log");
	fprintf(f, "\t%d", level);
	end(f);
}

void tdm_set_user(const unsigned char *data, int len)
{
	FILE *f = begin("set_user");
	hex(f, data, len);
	end(f);
}

void tdm_report_event(const char *eventName, const unsigned char *data, int len)
{
	FILE *f = begin("report_event");
	fprintf(f, "\t%s", eventName);
	hex(f, data, len);
	end(f);
}

void tdm_report_login(const unsigned char *data, int len)
{
	FILE *f = begin("report_login");
	hex(f, data, len);
	end(f);
}

void tdm_report_logout(void)
{
	end(begin("report_logout"));
}

void tdm_report_pay(const char *orderID, const char *itemID, int itemAmount, int itemSum, int payChannel,
		    double expense, const char *currencyType, const char *scene)
{
	FILE *f = begin("report_pay");
	fprintf(f, "\t%s\t%s\t%d\t%d\t%d\t%g\t%s\t%s", orderID, itemID, itemAmount, itemSum, payChannel,
		expense, currencyType, scene);
	end(f);
}

void tdm_report_buy(const char *itemID, int itemAmount, int itemSum, const char *sourceItem,
		    int sourceAmount, int sourceRemain, const char *scene)
{
	FILE *f = begin("report_buy");
	fprintf(f, "\t%s\t%d\t%d\t%s\t%d\t%d\t%s", itemID, itemAmount, itemSum, sourceItem, sourceAmount,
		sourceRemain, scene);
	end(f);
}

void tdm_report_consume(const char *itemID, int itemAmount, int itemRemain, const char *scene)
{
	FILE *f = begin("report_consume");
	fprintf(f, "\t%s\t%d\t%d\t%s", itemID, itemAmount, itemRemain, scene);
	end(f);
}

void tdm_report_reward(const char *itemID, int itemAmount, int itemSum, const char *scene)
{
	FILE *f = begin("report_reward");
	fprintf(f, "\t%s\t%d\t%d\t%s", itemID, itemAmount, itemSum, scene);
	end(f);
}

void tdm_report_upgrade(int level, const char *scene)
{
	FILE *f = begin("report_upgrade");
	fprintf(f, "\t%d\t%s", level, scene);
	end(f);
}

void tdm_task_begin(const char *taskID)
{
	FILE *f = begin("task_begin");
	fprintf(f, "\t%s", taskID);
	end(f);
}

/* result: C# bool, marshalled as a 4-byte BOOL */
void tdm_task_end(const char *taskID, int result, const char *extendInfo)
{
	FILE *f = begin("task_end");
	fprintf(f, "\t%s\t%d\t%s", taskID, result, extendInfo);
	end(f);
}
