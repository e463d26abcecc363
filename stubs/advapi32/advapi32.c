/*
 * Stand-in for the Windows registry API in advapi32.dll (RegOpenKeyEx, RegQueryInfoKey,
 * RegEnumValue, RegCloseKey), for OneCInstance under Mono. It reads the value names of an
 * HKEY_LOCAL_MACHINE key from the store that Mono's Microsoft.Win32.Registry keeps:
 * /etc/mono/registry/LocalMachine/<lower-case key path>/values.xml.
 * Strings are UTF-8 (CharSet.Auto under Mono). Build: gcc -shared -fPIC -o libadvapi32.so advapi32.c
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define HKEY_LOCAL_MACHINE ((uintptr_t)0x80000002u)
#define STORE "/etc/mono/registry/LocalMachine/"

typedef struct {
	char **names;
	uint32_t count;
} Key;

/* Replaces the XML entities of an attribute value in place. */
static void unescape(char *s)
{
	static const char *entities[][2] = { { "&amp;", "&" }, { "&lt;", "<" }, { "&gt;", ">" }, { "&quot;", "\"" }, { "&apos;", "'" } };
	char *out = s;
	while (*s) {
		size_t i, n = sizeof(entities) / sizeof(entities[0]);
		for (i = 0; i < n; i++) {
			size_t len = strlen(entities[i][0]);
			if (strncmp(s, entities[i][0], len) == 0) {
				*out++ = entities[i][1][0];
				s += len;
				break;
			}
		}
		if (i == n)
			*out++ = *s++;
	}
	*out = 0;
}

int RegOpenKeyEx(uintptr_t hKey, const char *subKey, int options, int samDesired, uintptr_t *result)
{
	char path[4096];
	size_t n = strlen(STORE);
	FILE *f;
	long size;
	char *xml, *p;
	Key *key;

	*result = 0;
	if (hKey != HKEY_LOCAL_MACHINE || strlen(subKey) + n + sizeof("/values.xml") > sizeof(path))
		return ERROR_FILE_NOT_FOUND;
	strcpy(path, STORE);
	for (; *subKey; subKey++)
		path[n++] = *subKey == '\\' ? '/' : (char)tolower((unsigned char)*subKey);
	strcpy(path + n, "/values.xml");

	f = fopen(path, "rb");
	if (!f)
		return ERROR_FILE_NOT_FOUND;
	fseek(f, 0, SEEK_END);
	size = ftell(f);
	rewind(f);
	xml = calloc(1, size + 1);
	fread(xml, 1, size, f);
	fclose(f);

	key = calloc(1, sizeof(Key));
	for (p = xml; (p = strstr(p, "<value name=\"")) != NULL;) {
		char *end;
		p += strlen("<value name=\"");
		end = strchr(p, '"');
		if (!end)
			break;
		*end = 0;
		key->names = realloc(key->names, (key->count + 1) * sizeof(char *));
		key->names[key->count] = strdup(p);
		unescape(key->names[key->count++]);
		p = end + 1;
	}
	free(xml);
	*result = (uintptr_t)key;
	return ERROR_SUCCESS;
}

int RegQueryInfoKey(uintptr_t hKey, void *p1, void *p2, void *p3, void *p4, void *p5, void *p6,
	uint32_t *values, void *p8, void *p9, void *p10, void *p11)
{
	*values = hKey ? ((Key *)hKey)->count : 0;
	return hKey ? ERROR_SUCCESS : ERROR_FILE_NOT_FOUND;
}

uint32_t RegEnumValue(uintptr_t hKey, uint32_t index, char *name, uint32_t *nameLength,
	void *reserved, void *type, void *data, void *dataLength)
{
	Key *key = (Key *)hKey;
	size_t len;

	if (!key || index >= key->count)
		return ERROR_NO_MORE_ITEMS;
	len = strlen(key->names[index]);
	if (len >= *nameLength)
		return ERROR_MORE_DATA;
	memcpy(name, key->names[index], len + 1);
	*nameLength = (uint32_t)len;
	return ERROR_SUCCESS;
}

uint32_t RegCloseKey(uintptr_t hKey)
{
	Key *key = (Key *)hKey;
	uint32_t i;

	if (!key)
		return ERROR_FILE_NOT_FOUND;
	for (i = 0; i < key->count; i++)
		free(key->names[i]);
	free(key->names);
	free(key);
	return ERROR_SUCCESS;
}
