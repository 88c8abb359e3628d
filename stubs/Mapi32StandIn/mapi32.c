/*
 * Stand-in for the user's mail client as Windows reaches it through Simple MAPI (mapi32.dll MAPISendMail).
 * It opens no window and sends nothing: it writes the message it is handed (subject, recipients, attachment
 * paths, body) to mail<N>.txt in the outbox folder $MAPI_STANDIN_OUTBOX (else $HOME/.mapi-standin) and
 * answers success. An attachment that does not exist is refused as a mail client does.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <unistd.h>

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11

typedef uint32_t ULONG;
typedef struct { ULONG reserved, recip_class; char *name, *address; ULONG eid_size; void *entry_id; } MapiRecipDesc;
typedef struct { ULONG reserved, flags, position; char *path_name, *file_name; void *file_type; } MapiFileDesc;
typedef struct {
    ULONG reserved;
    char *subject, *note_text, *message_type, *date_received, *conversation_id;
    ULONG flags;
    MapiRecipDesc *originator;
    ULONG recip_count;
    MapiRecipDesc *recips;
    ULONG file_count;
    MapiFileDesc *files;
} MapiMessage;

static const char *str(const char *s) { return s ? s : ""; }

ULONG MAPISendMail(uintptr_t session, uintptr_t ui_param, MapiMessage *msg, ULONG flags, ULONG reserved)
{
    char dir[4096], path[4200];
    const char *outbox = getenv("MAPI_STANDIN_OUTBOX");
    ULONG i;
    int n = 1;
    FILE *f;

    for (i = 0; i < msg->file_count; i++)
        if (access(str(msg->files[i].path_name), R_OK) != 0) return MAPI_E_ATTACHMENT_NOT_FOUND;

    if (outbox && *outbox) snprintf(dir, sizeof dir, "%s", outbox);
    else snprintf(dir, sizeof dir, "%s/.mapi-standin", str(getenv("HOME")));
    mkdir(dir, 0700);
    do snprintf(path, sizeof path, "%s/mail%d.txt", dir, n++); while (access(path, F_OK) == 0);
    if (!(f = fopen(path, "w"))) return MAPI_E_FAILURE;

    fprintf(f, "Subject: %s\n", str(msg->subject));
    for (i = 0; i < msg->recip_count; i++)
        fprintf(f, "Recipient: %u %s <%s>\n", msg->recips[i].recip_class, str(msg->recips[i].name), str(msg->recips[i].address));
    for (i = 0; i < msg->file_count; i++)
        fprintf(f, "Attachment: %s\n", str(msg->files[i].path_name));
    fprintf(f, "Flags: %u\n\n%s\n", flags, str(msg->note_text));
    return fclose(f) == 0 ? SUCCESS_SUCCESS : MAPI_E_FAILURE;
}
