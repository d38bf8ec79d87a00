/* Stand-in for ScrapManager.dll (src/ScrapManagerNative.cs): L_AutoUpdate, the self-update entry.
 * Reads [Update] Folder= from Lannenia.ini in the program folder (the current directory);
 * each file found in that folder is an update: it is moved over the program folder's file of the same name.
 * Returns at once when the folder is unset, missing or empty. */
#include <dirent.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>

static void read_folder(char *folder, size_t size)
{
    char line[1024];
    int in_section = 0;
    FILE *ini = fopen("Lannenia.ini", "r");
    folder[0] = '\0';
    if (ini == NULL)
        return;
    while (fgets(line, sizeof line, ini) != NULL) {
        char *end = line + strcspn(line, "\r\n");
        *end = '\0';
        if (line[0] == '[')
            in_section = strcasecmp(line, "[Update]") == 0;
        else if (in_section && strncasecmp(line, "Folder=", 7) == 0)
            snprintf(folder, size, "%s", line + 7);
    }
    fclose(ini);
}

void L_AutoUpdate(void)
{
    char folder[1024];
    char source[2048];
    struct dirent *entry;
    struct stat info;
    DIR *dir;
    read_folder(folder, sizeof folder);
    if (folder[0] == '\0' || (dir = opendir(folder)) == NULL)
        return;
    while ((entry = readdir(dir)) != NULL) {
        snprintf(source, sizeof source, "%s/%s", folder, entry->d_name);
        if (stat(source, &info) == 0 && S_ISREG(info.st_mode))
            rename(source, entry->d_name);
    }
    closedir(dir);
}
