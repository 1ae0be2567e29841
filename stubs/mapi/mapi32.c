/*
 * Stand-in for the mail client's Simple MAPI library (MAPI32.DLL), which does not exist on Linux.
 * Only MAPISendMail is provided, the one entry point the program calls. Instead of opening a
 * compose window it writes each message (recipients, subject, body) as a text file into the
 * folder named by the environment variable MAPI_OUTBOX. Without that folder it fails the way
 * MAPI does, with MAPI_E_FAILURE.
 *
 * The structures follow the Simple MAPI layout that FreeBusyLib marshals (MapiMailMessage.cs):
 * 32-bit counts and flags, pointer-sized handles and strings.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>
#include <unistd.h>

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2

typedef struct
{
    uint32_t ulReserved;
    uint32_t ulRecipClass;
    char *lpszName;
    char *lpszAddress;
    uint32_t ulEIDSize;
    void *lpEntryID;
} MapiRecipDesc;

typedef struct
{
    uint32_t ulReserved;
    char *lpszSubject;
    char *lpszNoteText;
    char *lpszMessageType;
    char *lpszDateReceived;
    char *lpszConversationID;
    uint32_t flFlags;
    MapiRecipDesc *lpOriginator;
    uint32_t nRecipCount;
    MapiRecipDesc *lpRecips;
    uint32_t nFileCount;
    void *lpFiles;
} MapiMessage;

static const char *recipient_label(uint32_t recipClass)
{
    switch (recipClass)
    {
    case 2: return "CC";
    case 3: return "BCC";
    default: return "To";
    }
}

uint32_t MAPISendMail(uintptr_t session, uintptr_t uiParam, MapiMessage *message, uint32_t flags, uint32_t reserved)
{
    static int counter = 0;
    const char *outbox = getenv("MAPI_OUTBOX");
    char path[4096];
    FILE *file;
    uint32_t i;

    if (outbox == NULL || *outbox == '\0' || message == NULL)
        return MAPI_E_FAILURE;

    snprintf(path, sizeof(path), "%s/message-%ld-%d-%d.txt", outbox, (long)time(NULL), (int)getpid(), ++counter);
    file = fopen(path, "w");
    if (file == NULL)
        return MAPI_E_FAILURE;

    for (i = 0; i < message->nRecipCount; i++)
    {
        MapiRecipDesc *r = &message->lpRecips[i];
        if (r->lpszAddress != NULL)
            fprintf(file, "%s: %s <%s>\n", recipient_label(r->ulRecipClass), r->lpszName ? r->lpszName : "", r->lpszAddress);
        else
            fprintf(file, "%s: %s\n", recipient_label(r->ulRecipClass), r->lpszName ? r->lpszName : "");
    }
    fprintf(file, "Subject: %s\n\n", message->lpszSubject ? message->lpszSubject : "");
    fprintf(file, "%s", message->lpszNoteText ? message->lpszNoteText : "");

    if (fclose(file) != 0)
        return MAPI_E_FAILURE;
    return SUCCESS_SUCCESS;
}
