/* Stand-in for the vendor's InfoReport.dll, the native report sender behind TunesCare's feedback
 * dialog, and for the report server it sends to; neither can be had here. Each report is appended
 * as one record (product, e-mail, dump file when given, content) to the file that the environment
 * variable INFOREPORT_FILE names, else inforeport.txt beside the program. Built as a 32-bit Windows
 * DLL with mingw-w64; InfoReport.def exports it under the decorated name that TunesCare imports. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <windows.h>

/* Returns 0 once the report is stored, non-zero when its file cannot be written. */
int SendInfoReport(char *productName, char *userEmail, char *content, char *miniDumpFile)
{
    char path[MAX_PATH + 16];
    const char *file = getenv("INFOREPORT_FILE");
    if (file == NULL || file[0] == '\0')
    {
        DWORD length = GetModuleFileNameA(NULL, path, MAX_PATH);
        char *slash = strrchr(path, '\\');
        if (length == 0 || length >= MAX_PATH || slash == NULL)
            return 1;
        strcpy(slash + 1, "inforeport.txt");
        file = path;
    }

    FILE *report = fopen(file, "ab");
    if (report == NULL)
        return 2;
    fprintf(report, "Product: %s\r\nE-mail: %s\r\n", productName, userEmail);
    if (miniDumpFile != NULL)
        fprintf(report, "Dump: %s\r\n", miniDumpFile);
    fprintf(report, "Content:\r\n%s\r\n\r\n", content);
    return fclose(report) == 0 ? 0 : 3;
}
