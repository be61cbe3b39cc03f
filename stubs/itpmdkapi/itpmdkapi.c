/*
 * Stand-in for itpmdkapi.dll, the native repository engine of the repository REST service; see
 * itpmdkapi.h. It keeps projects, folders, versioned objects with their revisions (status,
 * locks, content with generation ids), users, roles, authorizations, changesets, user messages,
 * test data, configuration settings and sessions in memory, and writes them to repository.txt
 * (content to content/<revision>.bin) in the folder its configuration file names after every
 * change. Where the composition engine would compile or run templates and server jobs, it gives a
 * plain answer built from what it is sent. Built by Dorvivio.ALMELIX.Repository's project with gcc as
 * libitpmdkapi.so; Mono finds it through the dllmap in Dorvivio.ALMELIX.Repository.dll.config.
 */
#define _GNU_SOURCE
#include "itpmdkapi.h"

#include <ctype.h>
#include <errno.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

/* ------------------------------------------------------------------------------------------ */
/* Locking: one lock for the whole library, taken by every entry point.                        */

static pthread_mutex_t api_mutex;
static pthread_once_t api_once = PTHREAD_ONCE_INIT;

static void api_mutex_init(void)
{
    pthread_mutexattr_t attr;
    pthread_mutexattr_init(&attr);
    pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(&api_mutex, &attr);
}

static int guard_enter(void)
{
    pthread_once(&api_once, api_mutex_init);
    pthread_mutex_lock(&api_mutex);
    return 0;
}

static void guard_leave(int *unused)
{
    (void)unused;
    pthread_mutex_unlock(&api_mutex);
}

#define GUARD int guard_ __attribute__((cleanup(guard_leave))) = guard_enter(); (void)guard_

/* ------------------------------------------------------------------------------------------ */
/* Text: UTF-8 inside, UTF-16 at the interface.                                                */

static char *xstrdup(const char *s)
{
    return strdup(s ? s : "");
}

static void set_str(char **field, const char *value)
{
    free(*field);
    *field = xstrdup(value);
}

static size_t u16len(const char16 *s)
{
    size_t n = 0;
    if (s)
        while (s[n])
            n++;
    return n;
}

/* UTF-16 to a new UTF-8 string; NULL becomes "". */
static char *to_utf8(const char16 *s)
{
    size_t n = u16len(s), o = 0;
    char *r = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80) {
            r[o++] = (char)c;
        } else if (c < 0x800) {
            r[o++] = (char)(0xC0 | (c >> 6));
            r[o++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            r[o++] = (char)(0xE0 | (c >> 12));
            r[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            r[o++] = (char)(0x80 | (c & 0x3F));
        } else {
            r = realloc(r, n * 3 + 2 + o);
            r[o++] = (char)(0xF0 | (c >> 18));
            r[o++] = (char)(0x80 | ((c >> 12) & 0x3F));
            r[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            r[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    r[o] = 0;
    return r;
}

/* Number of UTF-16 units of a UTF-8 string, writing them to out when given. */
static size_t utf16_of(const char *s, char16 *out)
{
    size_t o = 0;
    const unsigned char *p = (const unsigned char *)(s ? s : "");
    while (*p) {
        uint32_t c = *p++;
        if (c >= 0xF0 && p[0] && p[1] && p[2]) {
            c = ((c & 0x07) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F);
            p += 3;
        } else if (c >= 0xE0 && p[0] && p[1]) {
            c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F);
            p += 2;
        } else if (c >= 0xC0 && p[0]) {
            c = ((c & 0x1F) << 6) | (p[0] & 0x3F);
            p += 1;
        }
        if (c >= 0x10000) {
            if (out) {
                out[o] = (char16)(0xD800 + ((c - 0x10000) >> 10));
                out[o + 1] = (char16)(0xDC00 + ((c - 0x10000) & 0x3FF));
            }
            o += 2;
        } else {
            if (out)
                out[o] = (char16)c;
            o++;
        }
    }
    if (out)
        out[o] = 0;
    return o;
}

/* A new UTF-16 string in malloc'ed memory, as messages are handed out. */
static char16 *to_utf16(const char *s)
{
    char16 *r = malloc((utf16_of(s, NULL) + 1) * sizeof(char16));
    utf16_of(s, r);
    return r;
}

/* A BSTR the way Mono reads and frees it: byte length before the characters. */
static char16 *to_bstr(const char *s)
{
    size_t n = utf16_of(s, NULL);
    uint32_t *block = malloc(sizeof(uint32_t) + (n + 1) * sizeof(char16));
    block[0] = (uint32_t)(n * sizeof(char16));
    utf16_of(s, (char16 *)(block + 1));
    return (char16 *)(block + 1);
}

static char *vformat(const char *fmt, va_list ap)
{
    char *r = NULL;
    if (vasprintf(&r, fmt, ap) < 0)
        r = xstrdup("");
    return r;
}

static char *format(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    char *r = vformat(fmt, ap);
    va_end(ap);
    return r;
}

static int is_empty(const char *s)
{
    return s == NULL || *s == 0;
}

static void now_iso(char *buf, size_t size)
{
    time_t t = time(NULL);
    struct tm tm;
    gmtime_r(&t, &tm);
    strftime(buf, size, "%Y-%m-%dT%H:%M:%SZ", &tm);
}

/* ------------------------------------------------------------------------------------------ */
/* Data blocks: one allocation per result, with the strings it points to hanging off it.       */

typedef struct Extra { struct Extra *next; } Extra;
typedef struct { Extra *extras; uint64_t align; } BlockHeader;

static void *block_new(size_t size)
{
    BlockHeader *h = calloc(1, sizeof(BlockHeader) + (size ? size : 1));
    return h + 1;
}

static void *block_extra(void *block, size_t size)
{
    BlockHeader *h = (BlockHeader *)block - 1;
    Extra *e = malloc(sizeof(Extra) + sizeof(uint64_t) + size);
    e->next = h->extras;
    h->extras = e;
    return (char *)(e + 1) + sizeof(uint64_t);
}

static char16 *block_str(void *block, const char *s)
{
    char16 *r = block_extra(block, (utf16_of(s, NULL) + 1) * sizeof(char16));
    utf16_of(s, r);
    return r;
}

static void block_free(void *block)
{
    if (!block)
        return;
    BlockHeader *h = (BlockHeader *)block - 1;
    while (h->extras) {
        Extra *next = h->extras->next;
        free(h->extras);
        h->extras = next;
    }
    free(h);
}

/* ------------------------------------------------------------------------------------------ */
/* Errors.                                                                                     */

static ApiError *fail(int kind, const char *id, const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    char *text = vformat(fmt, ap);
    va_end(ap);
    size_t idn = utf16_of(id, NULL) + 1, textn = utf16_of(text, NULL) + 1;
    ApiError *e = malloc(sizeof(ApiError) + (idn + textn) * sizeof(char16));
    e->kind = kind;
    e->id = (char16 *)(e + 1);
    e->text = e->id + idn;
    utf16_of(id, e->id);
    utf16_of(text, e->text);
    free(text);
    return e;
}

#define TRY(call) do { ApiError *e_ = (call); if (e_) return e_; } while (0)

/* ------------------------------------------------------------------------------------------ */
/* The store.                                                                                  */

typedef struct {
    uint32_t id, cls, parent, project;
    char *name, *description, *subtype, *extension, *group, *created, *modified;
    int deleted;
} Obj;

typedef struct {
    uint32_t id, obj, number, gen, lockUser, modifiedBy;
    char *status, *description, *reason, *modified;
    int deleted;
} Rev;

typedef struct {
    uint32_t id;
    char *name, *fullName, *email, *password, *language, *roles;
    int deleted;
} User;

typedef struct {
    uint32_t id;
    char *name, *description;
    int deleted;
} Role;

typedef struct {
    char key[33];
    uint32_t user;
    char *language;
    ObjectRef working;
    ObjectRef *clip;
    int nclip, cut, ended;
    uint32_t *changesets; /* the working changeset of each project the session has chosen one for */
    size_t nchangesets;
} Session;

/* A configuration text kept under a key such as "general 12" or "instance". */
typedef struct {
    char *key, *value;
} Setting;

/* A role a user has on an object. */
typedef struct {
    uint32_t user, cls, obj, role;
} Auth;

#define DEFINE_LIST(T, name) static T **name; static size_t name##_n, name##_cap; \
    static T *name##_add(void) { if (name##_n == name##_cap) { name##_cap = name##_cap ? name##_cap * 2 : 64; \
        name = realloc(name, name##_cap * sizeof(T *)); } T *x = calloc(1, sizeof(T)); name[name##_n++] = x; return x; }

DEFINE_LIST(Obj, objs)
DEFINE_LIST(Rev, revs)
DEFINE_LIST(User, users)
DEFINE_LIST(Role, roles)
DEFINE_LIST(Session, sessions)
DEFINE_LIST(Setting, settings)
DEFINE_LIST(Auth, auths)

static uint32_t next_id = 1;
static int initialized;
static char *folder, *organization, *model_languages, *document_types, *panic_id;
static FILE *log_file;

static Obj *find_obj(uint32_t id)
{
    for (size_t i = 0; i < objs_n; i++)
        if (objs[i]->id == id)
            return objs[i];
    return NULL;
}

static Rev *find_rev(uint32_t id)
{
    for (size_t i = 0; i < revs_n; i++)
        if (revs[i]->id == id)
            return revs[i];
    return NULL;
}

static User *find_user(uint32_t id)
{
    for (size_t i = 0; i < users_n; i++)
        if (users[i]->id == id && !users[i]->deleted)
            return users[i];
    return NULL;
}

static User *find_user_name(const char *name)
{
    for (size_t i = 0; i < users_n; i++)
        if (!users[i]->deleted && strcasecmp(users[i]->name, name) == 0)
            return users[i];
    return NULL;
}

static Role *find_role(uint32_t id)
{
    for (size_t i = 0; i < roles_n; i++)
        if (roles[i]->id == id && !roles[i]->deleted)
            return roles[i];
    return NULL;
}

static Role *find_role_name(const char *name)
{
    for (size_t i = 0; i < roles_n; i++)
        if (!roles[i]->deleted && strcasecmp(roles[i]->name, name) == 0)
            return roles[i];
    return NULL;
}

static const char *user_name(uint32_t id)
{
    User *u = NULL;
    for (size_t i = 0; i < users_n; i++)
        if (users[i]->id == id)
            u = users[i];
    return u ? u->name : "";
}

static int is_folder_class(uint32_t cls)
{
    return cls == C_Folder || cls == C_MastertemplatecodeFolder || cls == C_IncludesFolder || cls == C_DIDFolder ||
           cls == C_Brandfolder || cls == C_StyleFolder || cls == C_DocumentationFolder || cls == C_TextblockFolder ||
           cls == C_ContentwizardFolder || cls == C_FieldsetFolder || cls == C_ViewFolder || cls == C_FormFolder ||
           cls == C_VirtualFolder;
}

static int is_project(const Obj *o)
{
    return o->cls == C_Folder && o->parent == 0;
}

/* The revisions of an object, newest last. */
static size_t obj_revs(uint32_t obj, int includeDeleted, Rev **out, size_t max)
{
    size_t n = 0;
    for (size_t i = 0; i < revs_n; i++)
        if (revs[i]->obj == obj && (includeDeleted || !revs[i]->deleted)) {
            if (out && n < max)
                out[n] = revs[i];
            n++;
        }
    return n;
}

static Rev *tip_rev(uint32_t obj)
{
    Rev *tip = NULL;
    for (size_t i = 0; i < revs_n; i++)
        if (revs[i]->obj == obj && !revs[i]->deleted && (!tip || revs[i]->number > tip->number))
            tip = revs[i];
    return tip;
}

static ApiError *get_tip(Obj *o, Rev **out)
{
    *out = tip_rev(o->id);
    return *out ? NULL : fail(E_Invalid, "REP0042", "'%s' has no revision", o->name);
}

static Rev *locked_rev(uint32_t obj)
{
    for (size_t i = 0; i < revs_n; i++)
        if (revs[i]->obj == obj && !revs[i]->deleted && revs[i]->lockUser)
            return revs[i];
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Persistence.                                                                                */

static void put_field(FILE *f, const char *s)
{
    fputc('\t', f);
    for (const char *p = s ? s : ""; *p; p++) {
        switch (*p) {
        case '\\': fputs("\\\\", f); break;
        case '\t': fputs("\\t", f); break;
        case '\n': fputs("\\n", f); break;
        case '\r': fputs("\\r", f); break;
        default: fputc(*p, f);
        }
    }
}

static char *path_in(const char *name)
{
    return format("%s/%s", folder, name);
}

static char *content_path(uint32_t rev)
{
    return format("%s/content/%u.bin", folder, rev);
}

static void save_store(void)
{
    char *tmp = path_in("repository.txt.tmp"), *path = path_in("repository.txt");
    FILE *f = fopen(tmp, "w");
    if (!f) {
        free(tmp);
        free(path);
        return;
    }
    fprintf(f, "next\t%u\n", next_id);
    fputs("panic", f);
    put_field(f, panic_id);
    fputc('\n', f);
    for (size_t i = 0; i < users_n; i++) {
        User *u = users[i];
        fprintf(f, "user\t%u\t%d", u->id, u->deleted);
        put_field(f, u->name); put_field(f, u->fullName); put_field(f, u->email);
        put_field(f, u->password); put_field(f, u->language); put_field(f, u->roles);
        fputc('\n', f);
    }
    for (size_t i = 0; i < roles_n; i++) {
        Role *r = roles[i];
        fprintf(f, "role\t%u\t%d", r->id, r->deleted);
        put_field(f, r->name); put_field(f, r->description);
        fputc('\n', f);
    }
    for (size_t i = 0; i < objs_n; i++) {
        Obj *o = objs[i];
        fprintf(f, "object\t%u\t%u\t%u\t%u\t%d", o->id, o->cls, o->parent, o->project, o->deleted);
        put_field(f, o->name); put_field(f, o->description); put_field(f, o->subtype);
        put_field(f, o->extension); put_field(f, o->group); put_field(f, o->created); put_field(f, o->modified);
        fputc('\n', f);
    }
    for (size_t i = 0; i < settings_n; i++) {
        fputs("setting", f);
        put_field(f, settings[i]->key); put_field(f, settings[i]->value);
        fputc('\n', f);
    }
    for (size_t i = 0; i < auths_n; i++)
        fprintf(f, "auth\t%u\t%u\t%u\t%u\n", auths[i]->user, auths[i]->cls, auths[i]->obj, auths[i]->role);
    for (size_t i = 0; i < revs_n; i++) {
        Rev *r = revs[i];
        fprintf(f, "revision\t%u\t%u\t%u\t%u\t%u\t%u\t%d", r->id, r->obj, r->number, r->gen, r->lockUser, r->modifiedBy, r->deleted);
        put_field(f, r->status); put_field(f, r->description); put_field(f, r->reason); put_field(f, r->modified);
        fputc('\n', f);
    }
    fclose(f);
    rename(tmp, path);
    free(tmp);
    free(path);
}

/* Splits a line into tab-separated fields, undoing the escapes in place. */
static int split_fields(char *line, char **fields, int max)
{
    int n = 0;
    char *p = line;
    while (n < max) {
        fields[n++] = p;
        char *o = p;
        while (*p && *p != '\t' && *p != '\n') {
            if (*p == '\\' && p[1]) {
                p++;
                *o++ = *p == 't' ? '\t' : *p == 'n' ? '\n' : *p == 'r' ? '\r' : *p;
                p++;
            } else {
                *o++ = *p++;
            }
        }
        int more = *p == '\t';
        *o = 0;
        if (!more)
            break;
        p++;
    }
    return n;
}

static void load_store(void)
{
    char *path = path_in("repository.txt");
    FILE *f = fopen(path, "r");
    free(path);
    if (!f)
        return;
    char *line = NULL;
    size_t cap = 0;
    char *v[20];
    while (getline(&line, &cap, f) > 0) {
        int n = split_fields(line, v, 20);
        if (strcmp(v[0], "next") == 0 && n >= 2) {
            next_id = (uint32_t)strtoul(v[1], NULL, 10);
        } else if (strcmp(v[0], "panic") == 0 && n >= 2) {
            set_str(&panic_id, v[1]);
        } else if (strcmp(v[0], "user") == 0 && n >= 9) {
            User *u = users_add();
            u->id = (uint32_t)strtoul(v[1], NULL, 10);
            u->deleted = atoi(v[2]);
            u->name = xstrdup(v[3]); u->fullName = xstrdup(v[4]); u->email = xstrdup(v[5]);
            u->password = xstrdup(v[6]); u->language = xstrdup(v[7]); u->roles = xstrdup(v[8]);
        } else if (strcmp(v[0], "role") == 0 && n >= 5) {
            Role *r = roles_add();
            r->id = (uint32_t)strtoul(v[1], NULL, 10);
            r->deleted = atoi(v[2]);
            r->name = xstrdup(v[3]); r->description = xstrdup(v[4]);
        } else if (strcmp(v[0], "object") == 0 && n >= 13) {
            Obj *o = objs_add();
            o->id = (uint32_t)strtoul(v[1], NULL, 10); o->cls = (uint32_t)strtoul(v[2], NULL, 10);
            o->parent = (uint32_t)strtoul(v[3], NULL, 10); o->project = (uint32_t)strtoul(v[4], NULL, 10);
            o->deleted = atoi(v[5]);
            o->name = xstrdup(v[6]); o->description = xstrdup(v[7]); o->subtype = xstrdup(v[8]);
            o->extension = xstrdup(v[9]); o->group = xstrdup(v[10]); o->created = xstrdup(v[11]); o->modified = xstrdup(v[12]);
        } else if (strcmp(v[0], "setting") == 0 && n >= 3) {
            Setting *t = settings_add();
            t->key = xstrdup(v[1]); t->value = xstrdup(v[2]);
        } else if (strcmp(v[0], "auth") == 0 && n >= 5) {
            Auth *a = auths_add();
            a->user = (uint32_t)strtoul(v[1], NULL, 10); a->cls = (uint32_t)strtoul(v[2], NULL, 10);
            a->obj = (uint32_t)strtoul(v[3], NULL, 10); a->role = (uint32_t)strtoul(v[4], NULL, 10);
        } else if (strcmp(v[0], "revision") == 0 && n >= 12) {
            Rev *r = revs_add();
            r->id = (uint32_t)strtoul(v[1], NULL, 10); r->obj = (uint32_t)strtoul(v[2], NULL, 10);
            r->number = (uint32_t)strtoul(v[3], NULL, 10); r->gen = (uint32_t)strtoul(v[4], NULL, 10);
            r->lockUser = (uint32_t)strtoul(v[5], NULL, 10); r->modifiedBy = (uint32_t)strtoul(v[6], NULL, 10);
            r->deleted = atoi(v[7]);
            r->status = xstrdup(v[8]); r->description = xstrdup(v[9]); r->reason = xstrdup(v[10]); r->modified = xstrdup(v[11]);
        }
    }
    free(line);
    fclose(f);
}

static int read_content(uint32_t rev, uint8_t **data, uint32_t *size)
{
    char *path = content_path(rev);
    FILE *f = fopen(path, "rb");
    free(path);
    *data = NULL;
    *size = 0;
    if (!f)
        return 0;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    *data = malloc(n > 0 ? (size_t)n : 1);
    *size = (uint32_t)fread(*data, 1, (size_t)(n > 0 ? n : 0), f);
    fclose(f);
    return 1;
}

static void write_content(uint32_t rev, const uint8_t *data, uint32_t size)
{
    char *path = content_path(rev);
    FILE *f = fopen(path, "wb");
    if (f) {
        if (size)
            fwrite(data, 1, size, f);
        fclose(f);
    }
    free(path);
}

static void copy_content(uint32_t from, uint32_t to)
{
    uint8_t *data;
    uint32_t size;
    read_content(from, &data, &size);
    write_content(to, data, size);
    free(data);
}

/* ------------------------------------------------------------------------------------------ */
/* Configuration.                                                                              */

static void log_line(const char *text)
{
    FILE *f = log_file ? log_file : stderr;
    char stamp[32];
    now_iso(stamp, sizeof stamp);
    fprintf(f, "%s %s\n", stamp, text);
    fflush(f);
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s))
        s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = 0;
    return s;
}

static uint32_t new_id(void)
{
    return next_id++;
}

static Role *add_role(const char *name, const char *description)
{
    Role *r = roles_add();
    r->id = new_id();
    r->name = xstrdup(name);
    r->description = xstrdup(description);
    return r;
}

static User *add_user(const char *name, const char *password, const char *roleNames)
{
    User *u = users_add();
    u->id = new_id();
    u->name = xstrdup(name);
    u->fullName = xstrdup(name);
    u->email = xstrdup("");
    u->password = xstrdup(password);
    u->language = xstrdup("en");
    u->roles = xstrdup(roleNames);
    return u;
}

/*
 * Reads the INI configuration: [Repository] Folder (relative to the file), Organization,
 * ModelLanguages, DocumentTypes; [Users] name=password for the users of an empty repository.
 */
ApiError *InitializeWithConfigfile(const char16 *cfgFile)
{
    GUARD;
    if (initialized)
        return NULL;
    char *cfg = to_utf8(cfgFile);
    FILE *f = fopen(cfg, "r");
    if (!f) {
        ApiError *e = fail(E_Failure, "REP0001", "Cannot read the repository configuration '%s': %s", cfg, strerror(errno));
        free(cfg);
        return e;
    }
    char *base = xstrdup(cfg);
    char *slash = strrchr(base, '/');
    if (slash)
        *slash = 0;
    else
        set_str(&base, ".");
    char section[64] = "", *line = NULL;
    size_t cap = 0;
    char **userLines = NULL;
    size_t nUserLines = 0;
    set_str(&organization, "");
    set_str(&model_languages, "en");
    set_str(&document_types, "docx,pdf");
    while (getline(&line, &cap, f) > 0) {
        char *l = trim(line);
        if (*l == ';' || *l == '#' || *l == 0)
            continue;
        if (*l == '[') {
            snprintf(section, sizeof section, "%s", l + 1);
            char *close = strchr(section, ']');
            if (close)
                *close = 0;
            continue;
        }
        char *eq = strchr(l, '=');
        if (!eq)
            continue;
        *eq = 0;
        char *key = trim(l), *value = trim(eq + 1);
        if (strcasecmp(section, "Repository") == 0) {
            if (strcasecmp(key, "Folder") == 0) {
                free(folder);
                folder = value[0] == '/' ? xstrdup(value) : format("%s/%s", base, value);
            } else if (strcasecmp(key, "Organization") == 0) {
                set_str(&organization, value);
            } else if (strcasecmp(key, "ModelLanguages") == 0) {
                set_str(&model_languages, value);
            } else if (strcasecmp(key, "DocumentTypes") == 0) {
                set_str(&document_types, value);
            }
        } else if (strcasecmp(section, "Users") == 0) {
            userLines = realloc(userLines, (nUserLines + 2) * sizeof(char *));
            userLines[nUserLines++] = xstrdup(key);
            userLines[nUserLines++] = xstrdup(value);
        }
    }
    free(line);
    fclose(f);
    free(base);
    free(cfg);
    if (!folder)
        return fail(E_Failure, "REP0002", "The repository configuration names no Folder");
    char *content = path_in("content");
    mkdir(folder, 0777);
    mkdir(content, 0777);
    free(content);
    char *logPath = path_in("itpmdkapi.log");
    log_file = fopen(logPath, "a");
    free(logPath);
    load_store();
    if (users_n == 0) {
        add_role("Administrator", "Manages users, roles and projects");
        add_role("Developer", "Edits the objects of projects");
        add_role("Reviewer", "Accepts, publishes and rejects revisions");
        for (size_t i = 0; i < nUserLines; i += 2)
            add_user(userLines[i], userLines[i + 1], "Administrator");
        save_store();
    }
    for (size_t i = 0; i < nUserLines; i++)
        free(userLines[i]);
    free(userLines);
    initialized = 1;
    log_line("Repository initialised");
    return NULL;
}

static ApiError *need_init(void)
{
    if (!initialized)
        return fail(E_Failure, "REP0003", "The repository library has not been initialised");
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Sessions.                                                                                   */

static ApiError *find_session(const char16 *key, Session **out)
{
    TRY(need_init());
    char *k = to_utf8(key);
    *out = NULL;
    for (size_t i = 0; i < sessions_n; i++)
        if (!sessions[i]->ended && strcmp(sessions[i]->key, k) == 0)
            *out = sessions[i];
    free(k);
    return *out ? NULL : fail(E_Unauthorized, "REP0010", "The session has ended or is not valid");
}

/* Checks that the pointer is a live session of this library. */
static ApiError *check_session(void *session, Session **out)
{
    TRY(need_init());
    for (size_t i = 0; i < sessions_n; i++)
        if (sessions[i] == session && !sessions[i]->ended && find_user(sessions[i]->user)) {
            *out = sessions[i];
            return NULL;
        }
    return fail(E_Unauthorized, "REP0010", "The session has ended or is not valid");
}

#define SESSION(s) Session *s; TRY(check_session(session, &s))

static void new_key(char *key)
{
    unsigned char bytes[16];
    FILE *f = fopen("/dev/urandom", "rb");
    if (!f || fread(bytes, 1, sizeof bytes, f) != sizeof bytes)
        for (size_t i = 0; i < sizeof bytes; i++)
            bytes[i] = (unsigned char)rand();
    if (f)
        fclose(f);
    for (size_t i = 0; i < sizeof bytes; i++)
        sprintf(key + 2 * i, "%02x", bytes[i]);
}

/*
 * Logs on. Wrong credentials are no error: code is non-zero, message says why and key is NULL.
 */
ApiError *AuthenticationLogin(const char16 *user, const char16 *org, const char16 *password, BOOL32 interactive, BOOL32 sso,
                              uint32_t *code, char16 **message, char16 **key)
{
    GUARD;
    (void)interactive;
    (void)sso;
    *code = 0;
    *message = NULL;
    *key = NULL;
    TRY(need_init());
    char *u = to_utf8(user), *o = to_utf8(org), *p = to_utf8(password);
    User *found = find_user_name(u);
    if (strcasecmp(o, organization) != 0) {
        *code = 2;
        *message = to_utf16("Unknown organization");
    } else if (!found || strcmp(found->password, p) != 0) {
        *code = 1;
        *message = to_utf16("Wrong user name or password");
    } else {
        Session *s = sessions_add();
        new_key(s->key);
        s->user = found->id;
        s->language = xstrdup(found->language);
        *key = to_bstr(s->key);
        char *text = format("User %s logged on", found->name);
        log_line(text);
        free(text);
    }
    free(u);
    free(o);
    free(p);
    return NULL;
}

ApiError *AuthenticationLogout(const char16 *key)
{
    GUARD;
    Session *s;
    TRY(find_session(key, &s));
    /* The memory stays: a request may still hold the session. */
    s->ended = 1;
    return NULL;
}

ApiError *LockAuthenticatedSessionWithOrganization(const char16 *key, void **session, char16 **org)
{
    GUARD;
    Session *s;
    *session = NULL;
    *org = NULL;
    TRY(find_session(key, &s));
    TRY(check_session(s, &s));
    *session = s;
    *org = to_bstr(organization);
    return NULL;
}

ApiError *ReleaseAuthenticatedSession(void *session)
{
    GUARD;
    SESSION(s);
    (void)s;
    return NULL;
}

ApiError *ChangeOwnPassword(const char16 *key, const char16 *oldPassword, const char16 *newPassword)
{
    GUARD;
    Session *s;
    TRY(find_session(key, &s));
    User *u = find_user(s->user);
    char *o = to_utf8(oldPassword), *n = to_utf8(newPassword);
    ApiError *e = NULL;
    if (!u || strcmp(u->password, o) != 0)
        e = fail(E_Forbidden, "REP0011", "The old password is wrong");
    else {
        set_str(&u->password, n);
        save_store();
    }
    free(o);
    free(n);
    return e;
}

ApiError *SetLanguage(void *session, const char16 *language)
{
    GUARD;
    SESSION(s);
    free(s->language);
    s->language = to_utf8(language);
    return NULL;
}

ApiError *ITPMDKAPI_FreeData(void *session, void *data)
{
    GUARD;
    (void)session;
    block_free(data);
    return NULL;
}

ApiError *ITPMDKAPI_FreeMsg(void *message)
{
    free(message);
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Objects: reading.                                                                           */

/* The class of the revisions of an object class. */
static uint32_t rev_class(uint32_t cls)
{
    switch (cls) {
    case C_Model: return C_ModelRevision;
    case C_Pagestyle: return C_PagestyleRevision;
    case C_Textblock: return C_TextblockRevision;
    case C_Contentwizard: return C_ContentwizardRevision;
    case C_Fieldset: return C_FieldsetRevision;
    case C_View: return C_ViewRevision;
    case C_Form: return C_FormRevision;
    case C_Testdata: return C_Testdata;
    default: return cls + 1;
    }
}

/* A reference names an object of its class: any class, any versioned object or any folder may stand for it. */
static int class_fits(uint32_t cls, const Obj *o)
{
    return cls == o->cls || cls == C_Unknown || (cls == C_VersionedObject && !is_folder_class(o->cls)) ||
           (is_folder_class(cls) && is_folder_class(o->cls));
}

static ApiError *get_obj(ObjectRef *ref, Obj **out)
{
    Obj *o = ref ? find_obj(ref->objectId) : NULL;
    if (!o || !class_fits(ref->classId, o))
        return fail(E_NotFound, "REP0020", "There is no object %u", ref ? ref->objectId : 0);
    *out = o;
    return NULL;
}

static ApiError *get_project(ObjectRef *ref, Obj **out)
{
    TRY(get_obj(ref, out));
    if (!is_project(*out))
        return fail(E_NotFound, "REP0021", "Object %u is not a project", ref->objectId);
    return NULL;
}

/* A revision is named by the class of its object's revisions, or by any class that names its object. */
static ApiError *get_rev(ObjectRef *ref, Rev **out)
{
    Rev *r = ref ? find_rev(ref->objectId) : NULL;
    Obj *o = r ? find_obj(r->obj) : NULL;
    if (!r || (o && ref->classId != rev_class(o->cls) && !class_fits(ref->classId, o)))
        return fail(E_NotFound, "REP0022", "There is no revision %u", ref ? ref->objectId : 0);
    *out = r;
    return NULL;
}

/* The folder path of an object inside its project, e.g. "Letters/Intro". */
static char *obj_path(const Obj *o)
{
    char *path = xstrdup("");
    for (Obj *p = find_obj(o->parent); p && !is_project(p); p = find_obj(p->parent)) {
        char *longer = *path ? format("%s/%s", p->name, path) : xstrdup(p->name);
        free(path);
        path = longer;
    }
    return path;
}

static void fill_obj(void *block, ObjectData *d, const Obj *o, const char *warning)
{
    Obj *parent = find_obj(o->parent), *project = find_obj(o->project);
    Rev *lock = locked_rev(o->id);
    char *path = obj_path(o);
    d->ref.classId = o->cls;
    d->ref.objectId = o->id;
    d->parent.classId = parent ? parent->cls : 0;
    d->parent.objectId = o->parent;
    d->project.classId = C_Folder;
    d->project.objectId = o->project;
    d->name = block_str(block, o->name);
    d->description = block_str(block, o->description);
    d->path = block_str(block, path);
    d->projectName = block_str(block, project ? project->name : "");
    d->subtype = block_str(block, o->subtype);
    d->lockedBy = block_str(block, lock ? user_name(lock->lockUser) : "");
    d->warning = block_str(block, warning);
    d->createDate = block_str(block, o->created);
    d->modifyDate = block_str(block, o->modified);
    d->deleted = o->deleted;
    d->revisionCount = (uint32_t)obj_revs(o->id, 0, NULL, 0);
    free(path);
}

static ObjectData *obj_data(const Obj *o, const char *warning)
{
    ObjectData *d = block_new(sizeof(ObjectData));
    fill_obj(d, d, o, warning);
    return d;
}

static void fill_rev(void *block, RevisionData *d, const Rev *r)
{
    Obj *o = find_obj(r->obj);
    d->ref.classId = o ? rev_class(o->cls) : 0;
    d->ref.objectId = r->id;
    d->object.classId = o ? o->cls : 0;
    d->object.objectId = r->obj;
    d->number = r->number;
    d->generationId = r->gen;
    d->name = block_str(block, o ? o->name : "");
    d->status = block_str(block, r->status);
    d->description = block_str(block, r->description);
    d->reason = block_str(block, r->reason);
    d->modifiedBy = block_str(block, user_name(r->modifiedBy));
    d->modifyDate = block_str(block, r->modified);
    d->lockedBy = block_str(block, r->lockUser ? user_name(r->lockUser) : "");
    d->deleted = r->deleted;
}

static RevisionData *rev_data(const Rev *r)
{
    RevisionData *d = block_new(sizeof(RevisionData));
    fill_rev(d, d, r);
    return d;
}

/* Collects objects into one ObjectData array. */
typedef struct { Obj **items; size_t n, cap; } ObjList;

static void objlist_add(ObjList *l, Obj *o)
{
    if (l->n == l->cap) {
        l->cap = l->cap ? l->cap * 2 : 16;
        l->items = realloc(l->items, l->cap * sizeof(Obj *));
    }
    l->items[l->n++] = o;
}

static void objlist_out(ObjList *l, uint32_t *size, void **data)
{
    ObjectData *d = block_new(l->n * sizeof(ObjectData));
    for (size_t i = 0; i < l->n; i++)
        fill_obj(d, d + i, l->items[i], "");
    *size = (uint32_t)l->n;
    *data = d;
    free(l->items);
}

static int is_under(const Obj *o, uint32_t ancestor)
{
    for (uint32_t p = o->parent; p; ) {
        if (p == ancestor)
            return 1;
        Obj *po = find_obj(p);
        p = po ? po->parent : 0;
    }
    return 0;
}

/*
 * Objects of class cls below parent (directly, or anywhere below when recurse), optionally of
 * one document kind, with a name containing filter, or with a revision of the given status.
 */
static ApiError *list_objects(ObjectRef *parent, uint32_t cls, BOOL32 recurse, BOOL32 includeDeleted, const char *subtype,
                              const char *filter, const char *status, uint32_t *size, void **data)
{
    *size = 0;
    *data = NULL;
    int everywhere = parent->classId == C_Repository;
    if (!everywhere && !find_rev(parent->objectId)) {
        Obj *p;
        TRY(get_obj(parent, &p));
    }
    ObjList l = { 0 };
    for (size_t i = 0; i < objs_n; i++) {
        Obj *o = objs[i];
        if (o->cls != cls || (o->deleted && !includeDeleted))
            continue;
        if (!everywhere && o->parent != parent->objectId && !(recurse && is_under(o, parent->objectId)))
            continue;
        if (subtype && strcmp(o->subtype, subtype) != 0)
            continue;
        if (!is_empty(filter) && !strcasestr(o->name, filter))
            continue;
        if (!is_empty(status)) {
            int has = 0;
            for (size_t j = 0; j < revs_n; j++)
                if (revs[j]->obj == o->id && !revs[j]->deleted && strcmp(revs[j]->status, status) == 0)
                    has = 1;
            if (!has)
                continue;
        }
        objlist_add(&l, o);
    }
    objlist_out(&l, size, data);
    return NULL;
}

static Obj *find_project_name(const char *name)
{
    for (size_t i = 0; i < objs_n; i++)
        if (is_project(objs[i]) && !objs[i]->deleted && strcasecmp(objs[i]->name, name) == 0)
            return objs[i];
    return NULL;
}

/* Resolves "project" and a folder path inside it ("a/b", leading slash or none) to a folder. */
static ApiError *resolve_path(const char16 *projectName, const char16 *path, ObjectRef *out)
{
    char *pn = to_utf8(projectName), *p = to_utf8(path);
    Obj *at = find_project_name(pn);
    ApiError *e = NULL;
    if (!at)
        e = fail(E_NotFound, "REP0023", "There is no project '%s'", pn);
    char *save = NULL;
    for (char *part = strtok_r(p, "/", &save); part && !e; part = strtok_r(NULL, "/", &save)) {
        Obj *next = NULL;
        for (size_t i = 0; i < objs_n && !next; i++)
            if (objs[i]->parent == at->id && !objs[i]->deleted && is_folder_class(objs[i]->cls) && strcasecmp(objs[i]->name, part) == 0)
                next = objs[i];
        if (!next)
            e = fail(E_NotFound, "REP0024", "There is no folder '%s' in '%s'", part, at->name);
        at = next;
    }
    if (!e) {
        out->classId = at->cls;
        out->objectId = at->id;
    }
    free(pn);
    free(p);
    return e;
}

/* ------------------------------------------------------------------------------------------ */
/* Objects: creating and changing.                                                             */

static void touch(Obj *o)
{
    char stamp[32];
    now_iso(stamp, sizeof stamp);
    set_str(&o->modified, stamp);
}

static Rev *add_rev(Obj *o, uint32_t user)
{
    Rev *r = revs_add();
    char stamp[32];
    now_iso(stamp, sizeof stamp);
    r->id = new_id();
    r->obj = o->id;
    Rev *tip = tip_rev(o->id);
    uint32_t highest = 0;
    for (size_t i = 0; i < revs_n; i++)
        if (revs[i]->obj == o->id && revs[i]->number > highest)
            highest = revs[i]->number;
    r->number = highest + 1;
    r->gen = 1;
    r->modifiedBy = user;
    r->status = xstrdup("");
    r->description = xstrdup("");
    r->reason = xstrdup("");
    r->modified = xstrdup(stamp);
    if (tip)
        copy_content(tip->id, r->id);
    else
        write_content(r->id, NULL, 0);
    touch(o);
    return r;
}

/* Text of a warning when a sibling of the same class has the name, else "". */
static char *name_warning(const Obj *o)
{
    for (size_t i = 0; i < objs_n; i++)
        if (objs[i] != o && !objs[i]->deleted && objs[i]->parent == o->parent && objs[i]->cls == o->cls &&
            strcasecmp(objs[i]->name, o->name) == 0)
            return format("An object named '%s' already exists in this folder", o->name);
    return xstrdup("");
}

static Obj *add_obj(uint32_t cls, Obj *parent, const char *name, const char *subtype)
{
    Obj *o = objs_add();
    char stamp[32];
    now_iso(stamp, sizeof stamp);
    o->id = new_id();
    o->cls = cls;
    o->parent = parent ? parent->id : 0;
    o->project = parent ? (is_project(parent) ? parent->id : parent->project) : 0;
    o->name = xstrdup(name);
    o->description = xstrdup("");
    o->subtype = xstrdup(subtype);
    o->extension = xstrdup("");
    o->group = xstrdup("");
    o->created = xstrdup(stamp);
    o->modified = xstrdup(stamp);
    return o;
}

/* Leaves a message for a user; it is read when the extension says so. */
static void post_message(uint32_t user, const char *text)
{
    Obj *m = add_obj(C_UserMessage, NULL, text, "");
    free(m->subtype);
    m->subtype = format("%u", user);
}

/* Creates a versioned object of class cls under a project or folder, with a first revision. */
static ApiError *create_object(void *session, ObjectRef *parent, uint32_t cls, const char16 *name, const char *subtype,
                               const char *extension, void **data)
{
    SESSION(s);
    *data = NULL;
    Obj *p;
    TRY(get_obj(parent, &p));
    if (!is_folder_class(p->cls) || p->deleted)
        return fail(E_Invalid, "REP0030", "Objects can only be created in a project or folder");
    char *n = to_utf8(name);
    if (is_empty(n)) {
        free(n);
        return fail(E_Invalid, "REP0031", "An object needs a name");
    }
    Obj *o = add_obj(cls, p, n, subtype);
    set_str(&o->extension, extension);
    add_rev(o, s->user);
    char *warning = name_warning(o);
    *data = obj_data(o, warning);
    free(warning);
    free(n);
    save_store();
    return NULL;
}

static const char *user_of(Session *s)
{
    return user_name(s->user);
}

/*
 * The revision to show: with a status, the newest revision having it; without, the revision the
 * caller edits (unless userIndependent), else the newest.
 */
static ApiError *view_revision(Session *s, Obj *o, const char *status, BOOL32 userIndependent, Rev **out)
{
    Rev *lock = locked_rev(o->id);
    if (is_empty(status) || strcmp(status, "wip") == 0) {
        if (!userIndependent && lock && lock->lockUser == s->user) {
            *out = lock;
            return NULL;
        }
        return get_tip(o, out);
    } else if (strcmp(status, "accepted") == 0 || strcmp(status, "published") == 0 || strcmp(status, "rejected") == 0) {
        *out = NULL;
        for (size_t i = 0; i < revs_n; i++)
            if (revs[i]->obj == o->id && !revs[i]->deleted && strcmp(revs[i]->status, status) == 0 &&
                (!*out || revs[i]->number > (*out)->number))
                *out = revs[i];
        if (!*out)
            return fail(E_Invalid, "REP0040", "'%s' has no %s revision", o->name, status);
    } else {
        return fail(E_Argument, "REP0041", "'%s' is not a status", status);
    }
    return NULL;
}

static int status_rank(const char *status)
{
    return strcmp(status, "published") == 0 ? 2 : strcmp(status, "accepted") == 0 ? 1 : 0;
}

ApiError *GetObjectViewRevision(void *session, ObjectRef *objRef, const char16 *status, BOOL32 userIndependent, ObjectRef *shown)
{
    GUARD;
    SESSION(s);
    Obj *o;
    TRY(get_obj(objRef, &o));
    char *st = to_utf8(status);
    Rev *r = NULL;
    ApiError *e = view_revision(s, o, st, userIndependent, &r);
    free(st);
    if (e)
        return e;
    shown->classId = rev_class(o->cls);
    shown->objectId = r->id;
    return NULL;
}

/* The newest revision with at least the status; a stamp, when given, is the newest revision to consider. */
ApiError *GetObjectViewRevisionWithMinimalStatus(void *session, ObjectRef *objRef, const char16 *stamp, const char16 *status, ObjectRef *shown)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *o;
    TRY(get_obj(objRef, &o));
    char *st = to_utf8(status), *sp = to_utf8(stamp);
    uint32_t limit = is_empty(sp) ? 0 : (uint32_t)strtoul(sp, NULL, 10);
    int rank = status_rank(st);
    Rev *best = NULL;
    for (size_t i = 0; i < revs_n; i++) {
        Rev *r = revs[i];
        if (r->obj == o->id && !r->deleted && strcmp(r->status, "rejected") != 0 && status_rank(r->status) >= rank &&
            (!limit || r->id <= limit) && (!best || r->number > best->number))
            best = r;
    }
    ApiError *e = best ? NULL : fail(E_Invalid, "REP0040", "'%s' has no revision that is at least %s", o->name, is_empty(st) ? "new" : st);
    free(st);
    free(sp);
    if (e)
        return e;
    shown->classId = rev_class(o->cls);
    shown->objectId = best->id;
    return NULL;
}

/* Takes the object up for editing: the caller gets the revision to edit. */
ApiError *LockObject(void *session, ObjectRef *objRef, ObjectRef *revRef)
{
    GUARD;
    SESSION(s);
    Obj *o;
    TRY(get_obj(objRef, &o));
    if (o->deleted)
        return fail(E_Invalid, "REP0050", "'%s' is deleted", o->name);
    Rev *lock = locked_rev(o->id);
    if (lock && lock->lockUser != s->user)
        return fail(E_Forbidden, "REP0051", "'%s' is locked by %s", o->name, user_name(lock->lockUser));
    if (!lock) {
        Rev *tip = tip_rev(o->id);
        lock = tip && is_empty(tip->status) ? tip : add_rev(o, s->user);
        lock->lockUser = s->user;
        save_store();
    }
    revRef->classId = rev_class(o->cls);
    revRef->objectId = lock->id;
    return NULL;
}

ApiError *UnlockObject(void *session, ObjectRef *objRef, ObjectRef *revRef)
{
    GUARD;
    SESSION(s);
    Obj *o;
    TRY(get_obj(objRef, &o));
    Rev *lock = locked_rev(o->id);
    if (!lock)
        return fail(E_Invalid, "REP0052", "'%s' is not locked", o->name);
    if (lock->lockUser != s->user)
        return fail(E_Forbidden, "REP0051", "'%s' is locked by %s", o->name, user_name(lock->lockUser));
    lock->lockUser = 0;
    save_store();
    revRef->classId = rev_class(o->cls);
    revRef->objectId = lock->id;
    return NULL;
}

static ApiError *set_status(Obj *o, Rev *r, const char *status)
{
    if (strcmp(status, "accepted") != 0 && strcmp(status, "published") != 0)
        return fail(E_Argument, "REP0060", "'%s' is not a status a revision can be given", status);
    if (r->obj != o->id)
        return fail(E_Invalid, "REP0061", "Revision %u is not a revision of '%s'", r->id, o->name);
    if (r->deleted)
        return fail(E_Invalid, "REP0062", "Revision %u is deleted", r->id);
    if (r->lockUser)
        return fail(E_Invalid, "REP0063", "Revision %u of '%s' is being edited by %s", r->number, o->name, user_name(r->lockUser));
    set_str(&r->status, status);
    set_str(&r->reason, "");
    touch(o);
    return NULL;
}

/* set_status for one revision, saved; objData answers with the object. */
static ApiError *change_status(Obj *o, Rev *r, const char16 *status, ObjectRef *objRef, ObjectRef *objData)
{
    char *st = to_utf8(status);
    ApiError *e = set_status(o, r, st);
    free(st);
    if (e)
        return e;
    save_store();
    *objData = *objRef;
    return NULL;
}

ApiError *ChangeObjectRevisionStatus(void *session, ObjectRef *objRef, ObjectRef *revRef, const char16 *status, ObjectRef *objData)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *o;
    Rev *r;
    TRY(get_obj(objRef, &o));
    TRY(get_rev(revRef, &r));
    return change_status(o, r, status, objRef, objData);
}

ApiError *ChangeObjectRevisionStatusTip(void *session, ObjectRef *objRef, const char16 *status, ObjectRef *objData)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *o;
    Rev *tip;
    TRY(get_obj(objRef, &o));
    TRY(get_tip(o, &tip));
    return change_status(o, tip, status, objRef, objData);
}

static ApiError *reject(Obj *o, Rev *r, const char16 *reason)
{
    if (r->lockUser)
        return fail(E_Invalid, "REP0063", "Revision %u of '%s' is being edited by %s", r->number, o->name, user_name(r->lockUser));
    char *why = to_utf8(reason);
    set_str(&r->status, "rejected");
    set_str(&r->reason, why);
    char *text = format("Revision %u of '%s' was rejected: %s", r->number, o->name, why);
    post_message(r->modifiedBy, text);
    free(text);
    free(why);
    touch(o);
    save_store();
    return NULL;
}

ApiError *RejectRevision(void *session, ObjectRef *revRef, const char16 *reason)
{
    GUARD;
    SESSION(s);
    (void)s;
    Rev *r;
    TRY(get_rev(revRef, &r));
    return reject(find_obj(r->obj), r, reason);
}

ApiError *RejectObject(void *session, ObjectRef *objRef, const char16 *reason)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *o;
    Rev *tip;
    TRY(get_obj(objRef, &o));
    TRY(get_tip(o, &tip));
    return reject(o, tip, reason);
}

/* Deletes an object, folder, revision, user or role; deleted objects stay until purged. */
ApiError *DeleteObjectOrRevision(void *session, ObjectRef *objRef)
{
    GUARD;
    SESSION(s);
    if (objRef->classId == C_User) {
        User *u = find_user(objRef->objectId);
        if (!u)
            return fail(E_NotFound, "REP0070", "There is no user %u", objRef->objectId);
        if (u->id == s->user)
            return fail(E_Invalid, "REP0071", "Users cannot delete themselves");
        u->deleted = 1;
        save_store();
        return NULL;
    }
    if (objRef->classId == C_Role) {
        Role *r = find_role(objRef->objectId);
        if (!r)
            return fail(E_NotFound, "REP0072", "There is no role %u", objRef->objectId);
        r->deleted = 1;
        save_store();
        return NULL;
    }
    Rev *r = find_rev(objRef->objectId);
    if (r) {
        if (r->lockUser && r->lockUser != s->user)
            return fail(E_Forbidden, "REP0051", "Revision %u is locked by %s", r->number, user_name(r->lockUser));
        r->deleted = 1;
        r->lockUser = 0;
        save_store();
        return NULL;
    }
    Obj *o;
    TRY(get_obj(objRef, &o));
    Rev *lock = locked_rev(o->id);
    if (lock && lock->lockUser != s->user)
        return fail(E_Forbidden, "REP0051", "'%s' is locked by %s", o->name, user_name(lock->lockUser));
    if (is_folder_class(o->cls))
        for (size_t i = 0; i < objs_n; i++)
            if (objs[i]->parent == o->id && !objs[i]->deleted)
                return fail(E_Invalid, "REP0073", "'%s' is not empty", o->name);
    o->deleted = 1;
    if (lock)
        lock->lockUser = 0;
    touch(o);
    save_store();
    return NULL;
}

ApiError *SetNameOnObject(void *session, ObjectRef *objRef, const char16 *name, void **resObj)
{
    GUARD;
    SESSION(s);
    (void)s;
    *resObj = NULL;
    Obj *o;
    TRY(get_obj(objRef, &o));
    char *n = to_utf8(name);
    if (is_empty(n)) {
        free(n);
        return fail(E_Invalid, "REP0031", "An object needs a name");
    }
    if (is_project(o)) {
        Obj *other = find_project_name(n);
        if (other && other != o) {
            ApiError *e = fail(E_Invalid, "REP0080", "A project named '%s' already exists", n);
            free(n);
            return e;
        }
    }
    set_str(&o->name, n);
    free(n);
    touch(o);
    char *warning = name_warning(o);
    *resObj = obj_data(o, warning);
    free(warning);
    save_store();
    return NULL;
}

ApiError *SetDescriptionOnObject(void *session, ObjectRef *objRef, const char16 *description)
{
    GUARD;
    SESSION(s);
    char *d = to_utf8(description);
    Rev *r = find_rev(objRef->objectId);
    Obj *o = find_obj(objRef->objectId);
    ApiError *e = NULL;
    if (r) {
        if (r->lockUser && r->lockUser != s->user)
            e = fail(E_Forbidden, "REP0051", "Revision %u is locked by %s", r->number, user_name(r->lockUser));
        else
            set_str(&r->description, d);
    } else if (o) {
        set_str(&o->description, d);
        touch(o);
    } else {
        e = fail(E_NotFound, "REP0020", "There is no object %u", objRef->objectId);
    }
    free(d);
    if (!e)
        save_store();
    return e;
}

/* ------------------------------------------------------------------------------------------ */
/* Content.                                                                                    */

static ApiError *content_of(Session *s, Rev *r, BOOL32 readOnly, ObjectRef *revRef, void **out)
{
    ContentData *d = block_new(sizeof(ContentData));
    uint8_t *bytes;
    uint32_t size;
    read_content(r->id, &bytes, &size);
    d->revision = *revRef;
    d->generationId = r->gen;
    d->readOnly = readOnly || r->lockUser != s->user;
    d->content.size = size;
    d->content.data = block_extra(d, size);
    if (size)
        memcpy(d->content.data, bytes, size);
    free(bytes);
    *out = d;
    return NULL;
}

ApiError *TextblockRevisionContent(void *session, BOOL32 isReadonly, ObjectRef *revRef, void **content)
{
    GUARD;
    SESSION(s);
    *content = NULL;
    Rev *r;
    TRY(get_rev(revRef, &r));
    return content_of(s, r, isReadonly, revRef, content);
}

ApiError *ObjectRevisionContent(void *session, ObjectRef *revRef, void **content)
{
    return TextblockRevisionContent(session, 0, revRef, content);
}

ApiError *ObjectContent(void *session, ObjectRef *objRef, void **content)
{
    GUARD;
    SESSION(s);
    *content = NULL;
    Obj *o;
    Rev *tip;
    TRY(get_obj(objRef, &o));
    TRY(get_tip(o, &tip));
    ObjectRef revRef = { objRef->classId, tip->id };
    return content_of(s, tip, 1, &revRef, content);
}

/*
 * Saves content into a revision the caller has locked. contentGenId must be the generation the
 * content was read with, so that no one's changes are overwritten unseen.
 */
static ApiError *save_content(Session *s, ObjectRef *revRef, uint32_t contentGenId, DataBuffer *content, uint32_t *genId)
{
    Rev *r;
    TRY(get_rev(revRef, &r));
    Obj *o = find_obj(r->obj);
    if (r->lockUser != s->user)
        return fail(E_Forbidden, "REP0090", "Revision %u of '%s' is not locked by %s", r->number, o ? o->name : "", user_of(s));
    if (contentGenId != r->gen)
        return fail(E_Invalid, "REP0091", "The content of revision %u has changed: generation %u was read, it is now at %u",
                    r->number, contentGenId, r->gen);
    write_content(r->id, content ? content->data : NULL, content ? content->size : 0);
    r->gen++;
    r->modifiedBy = s->user;
    char stamp[32];
    now_iso(stamp, sizeof stamp);
    set_str(&r->modified, stamp);
    if (o)
        touch(o);
    *genId = r->gen;
    save_store();
    return NULL;
}

ApiError *SaveObjectRevision(void *session, ObjectRef *revRef, uint32_t contentGenId, DataBuffer *newContent, char16 **errorMessage,
                             uint32_t *genId, BOOL32 *isValid)
{
    GUARD;
    SESSION(s);
    (void)errorMessage;
    *genId = 0;
    *isValid = 0;
    TRY(save_content(s, revRef, contentGenId, newContent, genId));
    *isValid = 1;
    return NULL;
}

ApiError *SaveResourceRevision(void *session, ObjectRef *revRef, uint32_t contentGenId, DataBuffer *newContent, uint32_t *genId,
                               const char16 *fileExtension, BOOL32 valid)
{
    GUARD;
    SESSION(s);
    (void)valid;
    TRY(save_content(s, revRef, contentGenId, newContent, genId));
    Rev *r = find_rev(revRef->objectId);
    Obj *o = find_obj(r->obj);
    char *ext = to_utf8(fileExtension);
    if (o && !is_empty(ext))
        set_str(&o->extension, ext);
    free(ext);
    save_store();
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Copy and paste.                                                                             */

static Obj *copy_object(Session *s, Obj *src, Obj *parent, const char *name)
{
    Obj *copy = add_obj(src->cls, parent, name, src->subtype);
    set_str(&copy->description, src->description);
    set_str(&copy->extension, src->extension);
    Rev *tip = tip_rev(src->id);
    Rev *r = add_rev(copy, s->user);
    if (tip) {
        copy_content(tip->id, r->id);
        set_str(&r->description, tip->description);
    }
    return copy;
}

ApiError *MakeCopyHere(void *session, ObjectRef *source, ObjectRef *copy)
{
    GUARD;
    SESSION(s);
    Obj *o;
    TRY(get_obj(source, &o));
    if (is_folder_class(o->cls))
        return fail(E_Invalid, "REP0100", "Only versioned objects can be copied");
    char *name = format("Copy of %s", o->name);
    Obj *c = copy_object(s, o, find_obj(o->parent), name);
    free(name);
    save_store();
    copy->classId = c->cls;
    copy->objectId = c->id;
    return NULL;
}

static ApiError *put_on_clipboard(void *session, int n, ObjectRef *objects, int cut)
{
    SESSION(s);
    for (int i = 0; i < n; i++) {
        Obj *o;
        TRY(get_obj(&objects[i], &o));
    }
    free(s->clip);
    s->clip = malloc((n > 0 ? n : 1) * sizeof(ObjectRef));
    memcpy(s->clip, objects, (n > 0 ? n : 0) * sizeof(ObjectRef));
    s->nclip = n;
    s->cut = cut;
    return NULL;
}

ApiError *TransferPutOnClipboardForCut(void *session, int32_t n, ObjectRef *objects)
{
    GUARD;
    return put_on_clipboard(session, n, objects, 1);
}

ApiError *TransferPutOnClipboardForCopy(void *session, int32_t n, ObjectRef *objects)
{
    GUARD;
    return put_on_clipboard(session, n, objects, 0);
}

ApiError *GetPasteWarning(void *session, ObjectRef *target, BOOL32 *warningPresent, char16 **message)
{
    GUARD;
    SESSION(s);
    *warningPresent = 0;
    *message = NULL;
    Obj *t;
    TRY(get_obj(target, &t));
    for (int i = 0; i < s->nclip && !*warningPresent; i++) {
        Obj *o = find_obj(s->clip[i].objectId);
        for (size_t j = 0; o && j < objs_n && !*warningPresent; j++)
            if (objs[j] != o && objs[j]->parent == t->id && !objs[j]->deleted && objs[j]->cls == o->cls &&
                strcasecmp(objs[j]->name, o->name) == 0) {
                char *text = format("An object named '%s' already exists in '%s'", o->name, t->name);
                *warningPresent = 1;
                *message = to_utf16(text);
                free(text);
            }
    }
    return NULL;
}

ApiError *TransferPaste(void *session, ObjectRef *target)
{
    GUARD;
    SESSION(s);
    Obj *t;
    TRY(get_obj(target, &t));
    if (!is_folder_class(t->cls) || t->deleted)
        return fail(E_Invalid, "REP0101", "Objects can only be pasted into a project or folder");
    if (s->nclip == 0)
        return fail(E_Invalid, "REP0102", "The clipboard is empty");
    for (int i = 0; i < s->nclip; i++) {
        Obj *o = find_obj(s->clip[i].objectId);
        if (!o)
            continue;
        if (s->cut) {
            Rev *lock = locked_rev(o->id);
            if (lock && lock->lockUser != s->user)
                return fail(E_Forbidden, "REP0051", "'%s' is locked by %s", o->name, user_name(lock->lockUser));
            if (o == t || is_under(t, o->id))
                return fail(E_Invalid, "REP0103", "'%s' cannot be moved into itself", o->name);
            o->parent = t->id;
            uint32_t project = is_project(t) ? t->id : t->project;
            for (size_t j = 0; j < objs_n; j++)
                if (objs[j] == o || is_under(objs[j], o->id))
                    objs[j]->project = project;
            touch(o);
        } else if (!is_folder_class(o->cls)) {
            copy_object(s, o, t, o->name);
        }
    }
    if (s->cut) {
        s->nclip = 0;
        s->cut = 0;
    }
    save_store();
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Projects and folders.                                                                       */

/* Hands out names as one NamedData array, numbered from 1. */
static void named_out(const char **names, size_t n, uint32_t *size, void **data)
{
    NamedData *d = block_new(n * sizeof(NamedData));
    for (size_t i = 0; i < n; i++) {
        d[i].id = (uint32_t)(i + 1);
        d[i].name = block_str(d, names[i]);
        d[i].description = block_str(d, "");
    }
    *size = (uint32_t)n;
    *data = d;
}

ApiError *CreateProject(void *session, const char16 *name, const char16 *docType, const char16 *modLang, const char16 *onLineUri,
                        ObjectRef *newProjectRef)
{
    GUARD;
    SESSION(s);
    (void)onLineUri;
    char *n = to_utf8(name), *dt = to_utf8(docType), *ml = to_utf8(modLang);
    ApiError *e = NULL;
    if (is_empty(n))
        e = fail(E_Invalid, "REP0031", "A project needs a name");
    else if (find_project_name(n))
        e = fail(E_Invalid, "REP0080", "A project named '%s' already exists", n);
    if (!e) {
        Obj *p = add_obj(C_Folder, NULL, n, dt);
        p->project = p->id;
        set_str(&p->extension, ml);
        Obj *dbb = add_obj(C_Databackbone, p, n, "");
        add_rev(dbb, s->user);
        save_store();
        newProjectRef->classId = C_Folder;
        newProjectRef->objectId = p->id;
    }
    free(n);
    free(dt);
    free(ml);
    return e;
}

ApiError *GetProject(void *session, ObjectRef *projectId, void **project)
{
    GUARD;
    SESSION(s);
    (void)s;
    *project = NULL;
    Obj *p;
    TRY(get_project(projectId, &p));
    *project = obj_data(p, "");
    return NULL;
}

/* The groups projects are in; projects made through this interface are in the unnamed group. */
ApiError *ProjectGroups(void *session, uint32_t *size, void **groups)
{
    GUARD;
    SESSION(s);
    (void)s;
    const char **names = malloc(sizeof(char *));
    size_t n = 1;
    names[0] = "";
    for (size_t i = 0; i < objs_n; i++) {
        if (!is_project(objs[i]) || objs[i]->deleted)
            continue;
        int seen = 0;
        for (size_t j = 0; j < n; j++)
            seen |= strcmp(names[j], objs[i]->group) == 0;
        if (!seen) {
            names = realloc((void *)names, (n + 1) * sizeof(char *));
            names[n++] = objs[i]->group;
        }
    }
    named_out(names, n, size, groups);
    free((void *)names);
    return NULL;
}

ApiError *ProjectCollection(void *session, const char16 *groupName, BOOL32 includeDeleted, uint32_t *size, void **projects)
{
    GUARD;
    SESSION(s);
    (void)s;
    char *g = to_utf8(groupName);
    int all = strcmp(g, "*all") == 0;
    ObjList l = { 0 };
    for (size_t i = 0; i < objs_n; i++)
        if (is_project(objs[i]) && (includeDeleted || !objs[i]->deleted) && (all || strcasecmp(objs[i]->group, g) == 0))
            objlist_add(&l, objs[i]);
    free(g);
    objlist_out(&l, size, projects);
    return NULL;
}

/* A project is the root folder of each of its kinds, so every standard folder is the project. */
ApiError *ProjectStdFolders(void *session, ObjectRef *projectRef, void **projectInfo)
{
    GUARD;
    SESSION(s);
    (void)s;
    *projectInfo = NULL;
    Obj *p;
    TRY(get_project(projectRef, &p));
    ProjectFoldersData *d = block_new(sizeof(ProjectFoldersData));
    ObjectRef self = { C_Folder, p->id };
    d->project = d->textblockFolder = d->viewFolder = d->formFolder = d->fieldsetFolder = self;
    d->contentwizardFolder = d->mastertemplatecodeFolder = d->brandfolder = self;
    for (size_t i = 0; i < objs_n; i++)
        if (objs[i]->cls == C_Databackbone && objs[i]->project == p->id && !objs[i]->deleted) {
            d->databackbone.classId = C_Databackbone;
            d->databackbone.objectId = objs[i]->id;
        }
    *projectInfo = d;
    return NULL;
}

ApiError *DatabackboneOfProject(void *session, ObjectRef *projectRef, ObjectRef *dbbRef)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *p;
    TRY(get_project(projectRef, &p));
    for (size_t i = 0; i < objs_n; i++)
        if (objs[i]->cls == C_Databackbone && objs[i]->project == p->id && !objs[i]->deleted) {
            dbbRef->classId = C_Databackbone;
            dbbRef->objectId = objs[i]->id;
            return NULL;
        }
    return fail(E_NotFound, "REP0110", "Project '%s' has no databackbone", p->name);
}

ApiError *SetActiveProject(void *session, ObjectRef *projectRef)
{
    GUARD;
    SESSION(s);
    if (projectRef->objectId) {
        Obj *p;
        TRY(get_project(projectRef, &p));
    }
    s->working = *projectRef;
    return NULL;
}

ApiError *GetActiveProject(void *session, ObjectRef *projectRef)
{
    GUARD;
    SESSION(s);
    *projectRef = s->working;
    return NULL;
}

/* Removes what was deleted from a project for good (or from everywhere). */
static void purge(uint32_t project)
{
    size_t keep = 0;
    for (size_t i = 0; i < revs_n; i++) {
        Obj *o = find_obj(revs[i]->obj);
        int gone = (revs[i]->deleted || !o || o->deleted) && (!project || (o && o->project == project));
        if (gone) {
            char *path = content_path(revs[i]->id);
            unlink(path);
            free(path);
            free(revs[i]);
        } else {
            revs[keep++] = revs[i];
        }
    }
    revs_n = keep;
    keep = 0;
    for (size_t i = 0; i < objs_n; i++) {
        if (objs[i]->deleted && (!project || objs[i]->project == project))
            free(objs[i]);
        else
            objs[keep++] = objs[i];
    }
    objs_n = keep;
    save_store();
}

ApiError *CleanupProject(void *session, ObjectRef *projectRef)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *p;
    TRY(get_project(projectRef, &p));
    purge(p->id);
    return NULL;
}

ApiError *Purge(void *session, BOOL32 synchronous)
{
    GUARD;
    SESSION(s);
    (void)s;
    (void)synchronous;
    purge(0);
    return NULL;
}

ApiError *CreateFolder(void *session, ObjectRef *parentRef, int32_t newFolderClass, BOOL32 styleFolders, const char16 *name,
                       ObjectRef *newFolderRef)
{
    GUARD;
    SESSION(s);
    (void)s;
    (void)styleFolders;
    Obj *p;
    TRY(get_obj(parentRef, &p));
    if (!is_folder_class(p->cls) || p->deleted)
        return fail(E_Invalid, "REP0030", "Folders can only be created in a project or folder");
    if (!is_folder_class((uint32_t)newFolderClass) || newFolderClass == C_Folder)
        return fail(E_Argument, "REP0111", "%d is not a folder class", newFolderClass);
    char *n = to_utf8(name);
    ApiError *e = NULL;
    if (is_empty(n))
        e = fail(E_Invalid, "REP0031", "A folder needs a name");
    for (size_t i = 0; i < objs_n && !e; i++)
        if (objs[i]->parent == p->id && objs[i]->cls == (uint32_t)newFolderClass && !objs[i]->deleted && strcasecmp(objs[i]->name, n) == 0)
            e = fail(E_Invalid, "REP0112", "A folder named '%s' already exists in '%s'", n, p->name);
    if (!e) {
        Obj *f = add_obj((uint32_t)newFolderClass, p, n, "");
        save_store();
        newFolderRef->classId = f->cls;
        newFolderRef->objectId = f->id;
    }
    free(n);
    return e;
}

ApiError *FolderCollection(void *session, ObjectRef *parent, uint32_t folderClass, BOOL32 includeDeleted, uint32_t *size, void **folders)
{
    GUARD;
    SESSION(s);
    (void)s;
    return list_objects(parent, folderClass, 0, includeDeleted, NULL, NULL, NULL, size, folders);
}

ApiError *FolderCollectionPath(void *session, const char16 *projectName, const char16 *path, uint32_t folderClass, BOOL32 includeDeleted,
                               uint32_t *size, void **folders)
{
    GUARD;
    SESSION(s);
    (void)s;
    ObjectRef parent;
    TRY(resolve_path(projectName, path, &parent));
    return list_objects(&parent, folderClass, 0, includeDeleted, NULL, NULL, NULL, size, folders);
}

/* Reads any object, folder or project. */
static ApiError *get_any(void *session, ObjectRef *ref, void **data)
{
    SESSION(s);
    (void)s;
    *data = NULL;
    Obj *o;
    TRY(get_obj(ref, &o));
    *data = obj_data(o, "");
    return NULL;
}

static ApiError *get_revision(void *session, ObjectRef *ref, void **data)
{
    SESSION(s);
    (void)s;
    *data = NULL;
    Rev *r;
    TRY(get_rev(ref, &r));
    *data = rev_data(r);
    return NULL;
}

/* The revisions of an object (or of every object of class cls below a folder when recursive). */
static ApiError *list_revisions(void *session, ObjectRef *parent, uint32_t cls, const char *status, BOOL32 recursive,
                                BOOL32 includeDeleted, uint32_t *size, void **data)
{
    SESSION(s);
    (void)s;
    *size = 0;
    *data = NULL;
    int everywhere = parent->classId == C_Repository;
    /* An object's revisions are asked for by its class or by the class of its revisions. */
    Obj *p = everywhere ? NULL : find_obj(parent->objectId);
    if (!everywhere && (!p || is_folder_class(p->cls) || parent->classId != rev_class(p->cls)))
        TRY(get_obj(parent, &p));
    Rev **found = NULL;
    size_t n = 0;
    for (size_t i = 0; i < revs_n; i++) {
        Rev *r = revs[i];
        Obj *o = find_obj(r->obj);
        if (!o || (r->deleted && !includeDeleted) || (o->deleted && !includeDeleted))
            continue;
        int mine = p && !is_folder_class(p->cls) ? r->obj == p->id
                   : o->cls == cls && (everywhere || o->parent == p->id || (recursive && is_under(o, p->id)));
        int wip = !is_empty(status) && strcmp(status, "wip") == 0;
        if (!mine || (wip ? tip_rev(o->id) != r : !is_empty(status) && strcmp(r->status, status) != 0))
            continue;
        found = realloc(found, (n + 1) * sizeof(Rev *));
        found[n++] = r;
    }
    RevisionData *d = block_new(n * sizeof(RevisionData));
    for (size_t i = 0; i < n; i++)
        fill_rev(d, d + i, found[i]);
    free(found);
    *size = (uint32_t)n;
    *data = d;
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* The entry points of each kind of object.                                                    */

#define GET_ENTRY(fn) \
    ApiError *fn(void *session, ObjectRef *ref, void **data) { GUARD; return get_any(session, ref, data); }
#define REV_ENTRY(fn) \
    ApiError *fn(void *session, ObjectRef *ref, void **data) { GUARD; return get_revision(session, ref, data); }
#define REVS_ENTRY(fn, cls) \
    ApiError *fn(void *session, ObjectRef *parent, BOOL32 includeDeleted, uint32_t *size, void **data) \
    { GUARD; return list_revisions(session, parent, cls, NULL, 0, includeDeleted, size, data); }
#define LIST_ENTRY(fn, cls) \
    ApiError *fn(void *session, ObjectRef *parent, BOOL32 recurse, BOOL32 includeDeleted, uint32_t *size, void **data) \
    { GUARD; SESSION(s); (void)s; return list_objects(parent, cls, recurse, includeDeleted, NULL, NULL, NULL, size, data); }
#define FOLDERS_ENTRY(fn, cls) \
    ApiError *fn(void *session, ObjectRef *parent, BOOL32 includeDeleted, uint32_t *size, void **data) \
    { GUARD; SESSION(s); (void)s; return list_objects(parent, cls, 0, includeDeleted, NULL, NULL, NULL, size, data); }
/* The Path listings of kinds that live in the project only take the project's name. */
#define PROJECT_PATH_ENTRY(fn, cls) \
    ApiError *fn(void *session, const char16 *projectName, BOOL32 includeDeleted, uint32_t *size, void **data) \
    { GUARD; SESSION(s); (void)s; ObjectRef parent; TRY(resolve_path(projectName, NULL, &parent)); \
      return list_objects(&parent, cls, 1, includeDeleted, NULL, NULL, NULL, size, data); }
#define FOLDER_PATH_ENTRY(fn, cls) \
    ApiError *fn(void *session, const char16 *projectName, const char16 *path, BOOL32 includeDeleted, uint32_t *size, void **data) \
    { GUARD; SESSION(s); (void)s; ObjectRef parent; TRY(resolve_path(projectName, path, &parent)); \
      return list_objects(&parent, cls, 0, includeDeleted, NULL, NULL, NULL, size, data); }
#define CREATE_ENTRY(fn, cls) \
    ApiError *fn(void *session, ObjectRef *parent, const char16 *name, void **data) \
    { GUARD; return create_object(session, parent, cls, name, "", "", data); }
#define LOCKED_ENTRY(fn, cls) \
    ApiError *fn(void *session, BOOL32 thisUser, uint32_t *size, void **data) { GUARD; return locked_objects(session, cls, thisUser, size, data); }

/* Objects of class cls locked by the caller (thisUser) or by anyone else. */
static ApiError *locked_objects(void *session, uint32_t cls, BOOL32 thisUser, uint32_t *size, void **data)
{
    SESSION(s);
    ObjList l = { 0 };
    for (size_t i = 0; i < objs_n; i++) {
        Rev *lock = objs[i]->cls == cls && !objs[i]->deleted ? locked_rev(objs[i]->id) : NULL;
        if (lock && (lock->lockUser == s->user) == (thisUser != 0))
            objlist_add(&l, objs[i]);
    }
    objlist_out(&l, size, data);
    return NULL;
}

GET_ENTRY(GetTextblockData) GET_ENTRY(GetTextblockDetailsData) GET_ENTRY(GetView) GET_ENTRY(GetForm) GET_ENTRY(GetFieldset)
GET_ENTRY(GetContentwizard) GET_ENTRY(GetMastertemplatecode) GET_ENTRY(GetDocumenttemplate) GET_ENTRY(GetDatabackbone)
GET_ENTRY(GetLibrary) GET_ENTRY(GetResource) GET_ENTRY(GetMetadata) GET_ENTRY(GetCulture) GET_ENTRY(GetCorporatebrandData)
GET_ENTRY(GetDocumenttypeData) GET_ENTRY(GetEnvelope) GET_ENTRY(GetLetterbook) GET_ENTRY(GetQuickdocument)
GET_ENTRY(GetStaticdocument) GET_ENTRY(GetDocument) GET_ENTRY(GetTestdata)
GET_ENTRY(GetFolder) GET_ENTRY(GetTextblockFolder) GET_ENTRY(GetViewFolder) GET_ENTRY(GetFormFolder) GET_ENTRY(GetFieldsetFolder)
GET_ENTRY(GetContentwizardFolder) GET_ENTRY(GetBrandFolder)

REV_ENTRY(TextblockRevisionDetails) REV_ENTRY(GetViewRevision) REV_ENTRY(GetFormRevision) REV_ENTRY(GetFieldsetRevision)
REV_ENTRY(GetContentwizardRevision) REV_ENTRY(GetMastertemplatecodeRevision) REV_ENTRY(GetDocumenttemplateRevision)
REV_ENTRY(GetDatabackboneRevision) REV_ENTRY(GetLibraryRevision) REV_ENTRY(GetResourceRevision) REV_ENTRY(GetMetadataRevision)
REV_ENTRY(GetCultureRevision) REV_ENTRY(GetCorporatebrandRevision) REV_ENTRY(GetDocumenttypeRevision) REV_ENTRY(GetEnvelopeRevision)
REV_ENTRY(GetLetterbookRevision) REV_ENTRY(GetQuickdocumentRevision) REV_ENTRY(GetStaticdocumentRevision)
REV_ENTRY(GetDocumentRevision)

REVS_ENTRY(ViewRevisionCollection, C_View) REVS_ENTRY(FormRevisionCollection, C_Form) REVS_ENTRY(FieldsetRevisionCollection, C_Fieldset)
REVS_ENTRY(ContentwizardRevisionCollection, C_Contentwizard) REVS_ENTRY(MastertemplatecodeRevisionCollection, C_Model)
REVS_ENTRY(DocumenttemplateRevisionCollection, C_Documenttemplate) REVS_ENTRY(DatabackboneRevisionCollection, C_Databackbone)
REVS_ENTRY(LibraryRevisionCollection, C_Library) REVS_ENTRY(ResourceRevisionCollection, C_Resource)
REVS_ENTRY(MetadataRevisionCollection, C_Metadata) REVS_ENTRY(CultureRevisionCollection, C_Culture)
REVS_ENTRY(CorporatebrandRevisionCollection, C_Corporatebrand) REVS_ENTRY(DocumenttypeRevisionCollection, C_Documenttype)
REVS_ENTRY(EnvelopeRevisionCollection, C_Envelope) REVS_ENTRY(LetterbookRevisionCollection, C_Letterbook)
REVS_ENTRY(QuickdocumentRevisionCollection, C_Quickdocument) REVS_ENTRY(StaticdocumentRevisionCollection, C_Staticdocument)
REVS_ENTRY(DocumentRevisionCollection, C_Pagestyle)

LIST_ENTRY(ViewCollection, C_View) LIST_ENTRY(FormCollection, C_Form) LIST_ENTRY(FieldsetCollection, C_Fieldset)
LIST_ENTRY(ContentwizardCollection, C_Contentwizard) LIST_ENTRY(MastertemplatecodeCollection, C_Model)
LIST_ENTRY(LibraryCollection, C_Library) LIST_ENTRY(ResourceCollection, C_Resource) LIST_ENTRY(MetadataCollection, C_Metadata)
LIST_ENTRY(CultureCollection, C_Culture) LIST_ENTRY(CorporatebrandCollection, C_Corporatebrand)
LIST_ENTRY(DocumenttypeCollection, C_Documenttype) LIST_ENTRY(QuickdocumentCollection, C_Quickdocument)
LIST_ENTRY(StaticdocumentCollection, C_Staticdocument)

FOLDERS_ENTRY(TextblockFolderCollection, C_TextblockFolder) FOLDERS_ENTRY(ViewFolderCollection, C_ViewFolder)
FOLDERS_ENTRY(FormFolderCollection, C_FormFolder) FOLDERS_ENTRY(FieldsetFolderCollection, C_FieldsetFolder)
FOLDERS_ENTRY(ContentwizardFolderCollection, C_ContentwizardFolder) FOLDERS_ENTRY(BrandFolderCollection, C_Brandfolder)
FOLDERS_ENTRY(TestDataCollection, C_Testdata)

PROJECT_PATH_ENTRY(LibraryCollectionPath, C_Library) PROJECT_PATH_ENTRY(ResourceCollectionPath, C_Resource)
PROJECT_PATH_ENTRY(MetadataCollectionPath, C_Metadata) PROJECT_PATH_ENTRY(CultureCollectionPath, C_Culture)
PROJECT_PATH_ENTRY(CorporatebrandCollectionPath, C_Corporatebrand) PROJECT_PATH_ENTRY(DocumenttypeCollectionPath, C_Documenttype)
PROJECT_PATH_ENTRY(EnvelopeCollectionPath, C_Envelope) PROJECT_PATH_ENTRY(DocumenttemplateCollectionPath, C_Documenttemplate)
PROJECT_PATH_ENTRY(LetterbookCollectionPath, C_Letterbook) PROJECT_PATH_ENTRY(QuickdocumentCollectionPath, C_Quickdocument)
PROJECT_PATH_ENTRY(StaticdocumentCollectionPath, C_Staticdocument)

FOLDER_PATH_ENTRY(TextblockCollectionPath, C_Textblock) FOLDER_PATH_ENTRY(ViewCollectionPath, C_View)
FOLDER_PATH_ENTRY(FormCollectionPath, C_Form) FOLDER_PATH_ENTRY(ContentwizardCollectionPath, C_Contentwizard)
FOLDER_PATH_ENTRY(MastertemplatecodeCollectionPath, C_Model) FOLDER_PATH_ENTRY(TextblockFolderCollectionPath, C_TextblockFolder)
FOLDER_PATH_ENTRY(ViewFolderCollectionPath, C_ViewFolder) FOLDER_PATH_ENTRY(FormFolderCollectionPath, C_FormFolder)
FOLDER_PATH_ENTRY(FieldsetFolderCollectionPath, C_FieldsetFolder) FOLDER_PATH_ENTRY(ContentwizardFolderCollectionPath, C_ContentwizardFolder)

CREATE_ENTRY(CreateNewView, C_View) CREATE_ENTRY(CreateNewContentwizard, C_Contentwizard) CREATE_ENTRY(CreateNewCulture, C_Culture)
CREATE_ENTRY(CreateNewCorporatebrand, C_Corporatebrand) CREATE_ENTRY(CreateNewDocumenttype, C_Documenttype)
CREATE_ENTRY(CreateNewEnvelope, C_Envelope) CREATE_ENTRY(CreateNewLetterbook, C_Letterbook)

LOCKED_ENTRY(TextblockCollectionLockedByUser, C_Textblock) LOCKED_ENTRY(QuickdocumentCollectionLockedByUser, C_Quickdocument)
LOCKED_ENTRY(StaticdocumentCollectionLockedByUser, C_Staticdocument)

ApiError *FieldsetCollectionPath(void *session, const char16 *projectName, const char16 *path, BOOL32 recurse, BOOL32 includeDeleted,
                                 uint32_t *size, void **data)
{
    GUARD;
    SESSION(s);
    (void)s;
    ObjectRef parent;
    TRY(resolve_path(projectName, path, &parent));
    return list_objects(&parent, C_Fieldset, recurse, includeDeleted, NULL, NULL, NULL, size, data);
}

/* filter keeps the textblocks whose name contains it. */
ApiError *TextblockCollection(void *session, ObjectRef *parent, BOOL32 recurse, BOOL32 includeDeleted, const char16 *filter,
                              uint32_t *size, void **data)
{
    GUARD;
    SESSION(s);
    (void)s;
    char *f = to_utf8(filter);
    ApiError *e = list_objects(parent, C_Textblock, recurse, includeDeleted, NULL, f, NULL, size, data);
    free(f);
    return e;
}

/* status keeps the objects that have a revision with that status. */
static ApiError *status_list(void *session, ObjectRef *parent, uint32_t cls, BOOL32 recurse, BOOL32 includeDeleted, const char16 *status,
                             uint32_t *size, void **data)
{
    SESSION(s);
    (void)s;
    char *st = to_utf8(status);
    ApiError *e = list_objects(parent, cls, recurse, includeDeleted, NULL, NULL, st, size, data);
    free(st);
    return e;
}

/* onlyNonInteractive: no template here asks questions while it runs, so it narrows nothing. */
ApiError *DocumenttemplateCollection(void *session, ObjectRef *parent, BOOL32 recurse, BOOL32 includeDeleted, BOOL32 onlyNonInteractive,
                                     const char16 *status, uint32_t *size, void **data)
{
    GUARD;
    (void)onlyNonInteractive;
    return status_list(session, parent, C_Documenttemplate, recurse, includeDeleted, status, size, data);
}

ApiError *EnvelopeCollection(void *session, ObjectRef *parent, BOOL32 recurse, BOOL32 includeDeleted, BOOL32 onlyNonInteractive,
                             const char16 *status, uint32_t *size, void **data)
{
    GUARD;
    (void)onlyNonInteractive;
    return status_list(session, parent, C_Envelope, recurse, includeDeleted, status, size, data);
}

ApiError *LetterbookCollection(void *session, ObjectRef *parent, BOOL32 recurse, BOOL32 includeDeleted, const char16 *status,
                               uint32_t *size, void **data)
{
    GUARD;
    return status_list(session, parent, C_Letterbook, recurse, includeDeleted, status, size, data);
}

ApiError *TextblockRevisionCollection(void *session, ObjectRef *parent, const char16 *status, BOOL32 recursive, BOOL32 includeDeleted,
                                      uint32_t *size, void **data)
{
    GUARD;
    char *st = to_utf8(status);
    ApiError *e = list_revisions(session, parent, C_Textblock, st, recursive, includeDeleted, size, data);
    free(st);
    return e;
}

/* Page styles, style sheets, include and documentation documents: one class, told apart by kind. */
ApiError *DocumentCollection(void *session, ObjectRef *parent, const char16 *kind, BOOL32 includeDeleted, uint32_t *size, void **data)
{
    GUARD;
    SESSION(s);
    (void)s;
    char *k = to_utf8(kind);
    ApiError *e = list_objects(parent, C_Pagestyle, 0, includeDeleted, k, NULL, NULL, size, data);
    free(k);
    return e;
}

ApiError *DocumentCollectionPath(void *session, const char16 *projectName, const char16 *path, const char16 *kind, BOOL32 includeDeleted,
                                 uint32_t *size, void **data)
{
    GUARD;
    SESSION(s);
    (void)s;
    ObjectRef parent;
    TRY(resolve_path(projectName, path, &parent));
    return DocumentCollection(session, &parent, kind, includeDeleted, size, data);
}

ApiError *CreateNewDocument(void *session, ObjectRef *parent, const char16 *name, const char16 *kind, BOOL32 isText, void **data)
{
    GUARD;
    (void)isText;
    char *k = to_utf8(kind);
    ApiError *e = create_object(session, parent, C_Pagestyle, name, k, "", data);
    free(k);
    return e;
}

ApiError *CreateNewTextblock(void *session, ObjectRef *parent, const char16 *name, BOOL32 isRich, void **data)
{
    GUARD;
    return create_object(session, parent, C_Textblock, name, isRich ? "rich" : "", "", data);
}

ApiError *CreateNewForm(void *session, ObjectRef *parent, const char16 *name, BOOL32 isQForm, void **data)
{
    GUARD;
    return create_object(session, parent, C_Form, name, isQForm ? "qform" : "", "", data);
}

ApiError *CreateNewFieldset(void *session, ObjectRef *parent, const char16 *name, BOOL32 isStatus, void **data)
{
    GUARD;
    return create_object(session, parent, C_Fieldset, name, isStatus ? "status" : "", "", data);
}

ApiError *CreateNewMastertemplatecode(void *session, ObjectRef *parent, const char16 *name, BOOL32 isText, void **data)
{
    GUARD;
    return create_object(session, parent, C_Model, name, isText ? "text" : "", "", data);
}

ApiError *CreateNewResource(void *session, ObjectRef *parent, const char16 *name, const char16 *resourceType, void **data)
{
    GUARD;
    char *t = to_utf8(resourceType);
    ApiError *e = create_object(session, parent, C_Resource, name, t, "", data);
    free(t);
    return e;
}

ApiError *CreateNewLibrary(void *session, ObjectRef *parent, const char16 *name, const char16 *extension, uint32_t level, void **data)
{
    GUARD;
    char *x = to_utf8(extension), *l = format("%u", level);
    ApiError *e = create_object(session, parent, C_Library, name, l, x, data);
    free(x);
    free(l);
    return e;
}

ApiError *CreateNewQuickdocument(void *session, ObjectRef *parent, const char16 *name, const char16 *extension, void **data)
{
    GUARD;
    char *x = to_utf8(extension);
    ApiError *e = create_object(session, parent, C_Quickdocument, name, x, x, data);
    free(x);
    return e;
}

ApiError *CreateNewStaticdocument(void *session, ObjectRef *parent, const char16 *name, const char16 *extension, void **data)
{
    GUARD;
    char *x = to_utf8(extension);
    ApiError *e = create_object(session, parent, C_Staticdocument, name, x, x, data);
    free(x);
    return e;
}

/* Metadata is named after its project and starts out with the content given. */
ApiError *CreateNewMetadata(void *session, ObjectRef *parent, DataBuffer *initialContent, void **data)
{
    GUARD;
    SESSION(s);
    Obj *p;
    TRY(get_obj(parent, &p));
    Obj *project = is_project(p) ? p : find_obj(p->project);
    char16 *name = to_utf16(project ? project->name : p->name);
    ApiError *e = create_object(session, parent, C_Metadata, name, "", "", data);
    free(name);
    if (e)
        return e;
    Rev *r = tip_rev(((ObjectData *)*data)->ref.objectId);
    write_content(r->id, initialContent ? initialContent->data : NULL, initialContent ? initialContent->size : 0);
    (void)s;
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Batches, actions and reports.                                                               */

/* Whether the changeset holds the object: its members are kept as ",id,id," in its group. */
static int cs_has(const Obj *cs, uint32_t id)
{
    char key[16];
    snprintf(key, sizeof key, ",%u,", id);
    return strstr(cs->group, key) != NULL;
}

static int in_scope(const Obj *o, const Obj *scope)
{
    if (scope->cls == C_Changeset)
        return cs_has(scope, o->id);
    return is_project(scope) ? o->project == scope->id : is_under(o, scope->id);
}

ApiError *ChangeObjectRevisionStatusBatch(void *session, ObjectRef *parentfolder, const char16 *status, char16 **report)
{
    GUARD;
    SESSION(s);
    *report = NULL;
    Obj *scope;
    TRY(get_obj(parentfolder, &scope));
    char *st = to_utf8(status);
    if (strcmp(st, "accepted") != 0 && strcmp(st, "published") != 0) {
        ApiError *e = fail(E_Argument, "REP0060", "'%s' is not a status a revision can be given", st);
        free(st);
        return e;
    }
    int changed = 0, skipped = 0;
    for (size_t i = 0; i < objs_n; i++) {
        Obj *o = objs[i];
        Rev *tip = !o->deleted && in_scope(o, scope) ? tip_rev(o->id) : NULL;
        if (!tip || strcmp(tip->status, st) == 0)
            continue;
        if (tip->lockUser)
            skipped++;
        else if (!set_status(o, tip, st))
            changed++;
    }
    char *text = format("%d objects of '%s' set to %s, %d skipped because they are locked", changed, scope->name, st, skipped);
    *report = to_utf16(text);
    free(text);
    free(st);
    save_store();
    return NULL;
}

/* Releases the caller's locks below the folder; a label becomes the description of what was released. */
ApiError *UnlockObjectBatch(void *session, ObjectRef *parentFolder, const char16 *label, char16 **report)
{
    GUARD;
    SESSION(s);
    *report = NULL;
    Obj *scope;
    TRY(get_obj(parentFolder, &scope));
    char *l = to_utf8(label);
    int released = 0;
    for (size_t i = 0; i < objs_n; i++) {
        Rev *lock = in_scope(objs[i], scope) ? locked_rev(objs[i]->id) : NULL;
        if (lock && lock->lockUser == s->user) {
            lock->lockUser = 0;
            if (!is_empty(l))
                set_str(&lock->description, l);
            released++;
        }
    }
    char *text = format("%d objects of '%s' unlocked", released, scope->name);
    *report = to_utf16(text);
    free(text);
    free(l);
    save_store();
    return NULL;
}

/* What the caller can do with an object as it stands, or outside any object. */
ApiError *AvailableActions(void *session, ObjectRef *context, uint32_t *size, void **actions)
{
    GUARD;
    SESSION(s);
    const char *names[16];
    size_t n = 0;
    Obj *o = context->objectId ? find_obj(context->objectId) : NULL;
    Rev *r = context->objectId && !o ? find_rev(context->objectId) : NULL;
    if (r)
        o = find_obj(r->obj);
    if (!o) {
        if (context->objectId)
            return fail(E_NotFound, "REP0020", "There is no object %u", context->objectId);
        names[n++] = "CreateProject";
        names[n++] = "Purge";
    } else if (o->deleted) {
        names[n++] = "Purge";
    } else if (is_folder_class(o->cls)) {
        names[n++] = "Create";
        names[n++] = "Rename";
        names[n++] = "Delete";
        if (s->nclip)
            names[n++] = "Paste";
    } else {
        Rev *lock = locked_rev(o->id);
        if (!lock) {
            names[n++] = "Lock";
            names[n++] = "Accept";
            names[n++] = "Publish";
            names[n++] = "Reject";
            names[n++] = "Delete";
        } else if (lock->lockUser == s->user) {
            names[n++] = "Save";
            names[n++] = "Unlock";
        }
        names[n++] = "Rename";
        names[n++] = "Copy";
        names[n++] = "Cut";
    }
    named_out(names, n, size, actions);
    return NULL;
}

/* Contents are opaque here, so no object is recorded as using another. */
ApiError *UsageInfo(void *session, ObjectRef *forObject, uint32_t *nUsed, void **used, uint32_t *nUsing, void **usings)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *o;
    TRY(get_obj(forObject, &o));
    *nUsed = *nUsing = 0;
    *used = block_new(0);
    *usings = block_new(0);
    return NULL;
}

ApiError *StatusInfo(void *session, ObjectRef *changesetOrProject, char16 **info)
{
    GUARD;
    SESSION(s);
    (void)s;
    *info = NULL;
    Obj *scope;
    TRY(get_obj(changesetOrProject, &scope));
    int objects = 0, locked = 0, accepted = 0, published = 0, rejected = 0;
    for (size_t i = 0; i < objs_n; i++) {
        Obj *o = objs[i];
        if (o->deleted || is_folder_class(o->cls) || o->cls == C_Changeset || !in_scope(o, scope))
            continue;
        Rev *tip = tip_rev(o->id);
        objects++;
        locked += locked_rev(o->id) != NULL;
        if (tip) {
            accepted += strcmp(tip->status, "accepted") == 0;
            published += strcmp(tip->status, "published") == 0;
            rejected += strcmp(tip->status, "rejected") == 0;
        }
    }
    char *text = format("%s: %d objects, %d locked, %d accepted, %d published, %d rejected", scope->name, objects, locked, accepted,
                        published, rejected);
    *info = to_utf16(text);
    free(text);
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Users and roles.                                                                            */

static void fill_user(void *block, UserData *d, const User *u)
{
    d->id = u->id;
    d->name = block_str(block, u->name);
    d->fullName = block_str(block, u->fullName);
    d->email = block_str(block, u->email);
    d->password = NULL;
    d->language = block_str(block, u->language);
    d->roles = block_str(block, u->roles);
}

static UserData *user_data(const User *u)
{
    UserData *d = block_new(sizeof(UserData));
    fill_user(d, d, u);
    return d;
}

/* Every name in the comma-separated list must be a role. */
static ApiError *check_roles(const char *list)
{
    char *copy = xstrdup(list), *save = NULL;
    ApiError *e = NULL;
    for (char *r = strtok_r(copy, ",", &save); r && !e; r = strtok_r(NULL, ",", &save))
        if (!find_role_name(trim(r)))
            e = fail(E_Invalid, "REP0120", "There is no role '%s'", trim(r));
    free(copy);
    return e;
}

static ApiError *apply_user(User *u, const UserData *in, int creating)
{
    char *name = to_utf8(in->name);
    ApiError *e = NULL;
    User *other = is_empty(name) ? NULL : find_user_name(name);
    if (creating && is_empty(name))
        e = fail(E_Invalid, "REP0121", "A user needs a name");
    else if (other && other != u)
        e = fail(E_Invalid, "REP0122", "A user named '%s' already exists", name);
    if (!e && in->roles) {
        char *r = to_utf8(in->roles);
        e = check_roles(r);
        free(r);
    }
    if (!e) {
#define APPLY(f) if (in->f || creating) { free(u->f); u->f = to_utf8(in->f); }
        if (!is_empty(name)) { free(u->name); u->name = xstrdup(name); }
        APPLY(fullName) APPLY(email) APPLY(language) APPLY(roles)
        if (in->password) { free(u->password); u->password = to_utf8(in->password); }
#undef APPLY
        if (!u->password)
            u->password = xstrdup("");
    }
    free(name);
    return e;
}

ApiError *GetAllUsers(void *session, uint32_t *size, void **data)
{
    GUARD;
    SESSION(s);
    (void)s;
    size_t n = 0;
    for (size_t i = 0; i < users_n; i++)
        n += !users[i]->deleted;
    UserData *d = block_new(n * sizeof(UserData));
    n = 0;
    for (size_t i = 0; i < users_n; i++)
        if (!users[i]->deleted)
            fill_user(d, d + n++, users[i]);
    *size = (uint32_t)n;
    *data = d;
    return NULL;
}

ApiError *GetSessionUser(void *session, void **userInfo)
{
    GUARD;
    SESSION(s);
    *userInfo = user_data(find_user(s->user));
    return NULL;
}

ApiError *GetUser(void *session, ObjectRef *user, void **userInfo)
{
    GUARD;
    SESSION(s);
    (void)s;
    User *u = find_user(user->objectId);
    if (!u)
        return fail(E_NotFound, "REP0070", "There is no user %u", user->objectId);
    *userInfo = user_data(u);
    return NULL;
}

/* The user joins the list only once its name has been checked against the others. */
static ApiError *new_user(const UserData *userInfo, User **out)
{
    User made = { 0 };
    TRY(apply_user(&made, userInfo, 1));
    User *u = users_add();
    *u = made;
    u->id = new_id();
    *out = u;
    return NULL;
}

ApiError *NewUser(void *session, UserData *userInfo, void **newUserInfo)
{
    GUARD;
    SESSION(s);
    (void)s;
    User *u;
    TRY(new_user(userInfo, &u));
    save_store();
    *newUserInfo = user_data(u);
    return NULL;
}

ApiError *CreateUserWithRoles(void *session, UserData *userInfo, uint32_t nRoles, char16 **roleNames, void **newUser)
{
    GUARD;
    SESSION(s);
    (void)s;
    char *list = xstrdup("");
    for (uint32_t i = 0; i < nRoles; i++) {
        char *r = to_utf8(roleNames[i]);
        char *longer = *list ? format("%s,%s", list, r) : xstrdup(r);
        free(list);
        free(r);
        list = longer;
    }
    UserData in = *userInfo;
    in.roles = to_utf16(list);
    free(list);
    User *u;
    ApiError *e = new_user(&in, &u);
    free(in.roles);
    if (e)
        return e;
    save_store();
    *newUser = user_data(u);
    return NULL;
}

ApiError *SetUser(void *session, UserData *user)
{
    GUARD;
    SESSION(s);
    (void)s;
    User *u = find_user(user->id);
    if (!u)
        return fail(E_NotFound, "REP0070", "There is no user %u", user->id);
    TRY(apply_user(u, user, 0));
    save_store();
    return NULL;
}

/* Copies a user with its roles; the existing user's password must be given. */
ApiError *CopyUser(void *session, const char16 *userName, const char16 *password, const char16 *newUserName, const char16 *newPassword,
                   void **newUserInfo)
{
    GUARD;
    SESSION(s);
    (void)s;
    char *name = to_utf8(userName), *pw = to_utf8(password);
    User *src = find_user_name(name);
    ApiError *e = NULL;
    if (!src)
        e = fail(E_NotFound, "REP0070", "There is no user '%s'", name);
    else if (strcmp(src->password, pw) != 0)
        e = fail(E_Forbidden, "REP0123", "The password of '%s' is wrong", name);
    free(name);
    free(pw);
    if (e)
        return e;
    UserData in = { 0, (char16 *)newUserName, NULL, NULL, (char16 *)newPassword, NULL, NULL };
    in.fullName = to_utf16(src->fullName);
    in.email = to_utf16(src->email);
    in.language = to_utf16(src->language);
    in.roles = to_utf16(src->roles);
    User *u;
    e = new_user(&in, &u);
    free(in.fullName);
    free(in.email);
    free(in.language);
    free(in.roles);
    if (e)
        return e;
    save_store();
    *newUserInfo = user_data(u);
    return NULL;
}

static RoleData *role_data(void *block, RoleData *d, const Role *r)
{
    d->id = r->id;
    d->name = block_str(block, r->name);
    d->description = block_str(block, r->description);
    return d;
}

ApiError *GetAllRoles(void *session, uint32_t *size, void **data)
{
    GUARD;
    SESSION(s);
    (void)s;
    size_t n = 0;
    for (size_t i = 0; i < roles_n; i++)
        n += !roles[i]->deleted;
    RoleData *d = block_new(n * sizeof(RoleData));
    n = 0;
    for (size_t i = 0; i < roles_n; i++)
        if (!roles[i]->deleted) {
            role_data(d, d + n, roles[i]);
            n++;
        }
    *size = (uint32_t)n;
    *data = d;
    return NULL;
}

ApiError *GetRole(void *session, uint32_t roleId, void **roleInfo)
{
    GUARD;
    SESSION(s);
    (void)s;
    Role *r = find_role(roleId);
    if (!r)
        return fail(E_NotFound, "REP0072", "There is no role %u", roleId);
    RoleData *d = block_new(sizeof(RoleData));
    *roleInfo = role_data(d, d, r);
    return NULL;
}

ApiError *NewRole(void *session, RoleData *roleInfo, void **newRoleInfo)
{
    GUARD;
    SESSION(s);
    (void)s;
    char *name = to_utf8(roleInfo->name);
    ApiError *e = is_empty(name) ? fail(E_Invalid, "REP0124", "A role needs a name")
                  : find_role_name(name) ? fail(E_Invalid, "REP0125", "A role named '%s' already exists", name) : NULL;
    if (!e) {
        char *description = to_utf8(roleInfo->description);
        Role *r = add_role(name, description);
        free(description);
        save_store();
        RoleData *d = block_new(sizeof(RoleData));
        *newRoleInfo = role_data(d, d, r);
    }
    free(name);
    return e;
}

ApiError *SetRole(void *session, RoleData *roleInfo)
{
    GUARD;
    SESSION(s);
    (void)s;
    Role *r = find_role(roleInfo->id);
    if (!r)
        return fail(E_NotFound, "REP0072", "There is no role %u", roleInfo->id);
    char *name = to_utf8(roleInfo->name);
    Role *other = is_empty(name) ? NULL : find_role_name(name);
    ApiError *e = other && other != r ? fail(E_Invalid, "REP0125", "A role named '%s' already exists", name) : NULL;
    if (!e) {
        if (!is_empty(name))
            set_str(&r->name, name);
        if (roleInfo->description) {
            free(r->description);
            r->description = to_utf8(roleInfo->description);
        }
        save_store();
    }
    free(name);
    return e;
}

/* ------------------------------------------------------------------------------------------ */
/* Calls without a session: about, version, settings and the log.                              */

ApiError *About(char16 **company, char16 **product, char16 **version, char16 **copyright)
{
    *company = to_bstr("Stand-in");
    *product = to_bstr("itpmdkapi stand-in repository");
    *version = to_bstr("1.0");
    *copyright = to_bstr("");
    return NULL;
}

ApiError *Version(uint32_t *version, uint32_t *release, uint32_t *modification, uint32_t *build)
{
    *version = 1;
    *release = 0;
    *modification = 0;
    *build = 0;
    return NULL;
}

/* The settings strings are allocated as the marshaller frees them after copying. */
ApiError *GetSettings(RepositorySettings *settings)
{
    GUARD;
    TRY(need_init());
    settings->modelLanguages = to_utf16(model_languages);
    settings->documentTypes = to_utf16(document_types);
    return NULL;
}

ApiError *GetPanicId(void *session, char16 **panicId)
{
    GUARD;
    SESSION(s);
    (void)s;
    *panicId = to_bstr(panic_id);
    return NULL;
}

ApiError *SetPanicId(void *session, const char16 *panicId)
{
    GUARD;
    SESSION(s);
    (void)s;
    free(panic_id);
    panic_id = to_utf8(panicId);
    save_store();
    return NULL;
}

static ApiError *write_log(const char16 *message, int line)
{
    GUARD;
    char *m = to_utf8(message);
    if (line)
        log_line(m);
    else {
        fputs(m, log_file ? log_file : stderr);
        fflush(log_file ? log_file : stderr);
    }
    free(m);
    return NULL;
}

ApiError *WriteLog(const char16 *message)
{
    return write_log(message, 0);
}

ApiError *WriteLogLine(const char16 *message)
{
    return write_log(message, 1);
}

/* ------------------------------------------------------------------------------------------ */
/* Helpers of the calls below: texts, results, settings and references in content.             */

/* The content of a revision as a string. */
static char *rev_text(uint32_t rev)
{
    uint8_t *data;
    uint32_t size;
    read_content(rev, &data, &size);
    char *text = malloc(size + 1);
    if (size)
        memcpy(text, data, size);
    text[size] = 0;
    free(data);
    return text;
}

static char *tip_text(const Obj *o)
{
    Rev *tip = tip_rev(o->id);
    return tip ? rev_text(tip->id) : xstrdup("");
}

/* Bytes handed out as one DataBuffer block. */
static DataBuffer *buffer_out(const char *bytes, size_t size)
{
    DataBuffer *b = block_new(sizeof(DataBuffer));
    b->size = (uint32_t)size;
    b->data = block_extra(b, size);
    memcpy(b->data, bytes, size);
    return b;
}

/* A text made here, handed out as the read-only content of the revision it was made for. */
static ContentData *text_content(ObjectRef *revRef, uint32_t gen, const char *text)
{
    size_t size = strlen(text);
    ContentData *d = block_new(sizeof(ContentData));
    d->revision = *revRef;
    d->generationId = gen;
    d->readOnly = 1;
    d->content.size = (uint32_t)size;
    d->content.data = block_extra(d, size);
    memcpy(d->content.data, text, size);
    return d;
}

static void put_xml(FILE *f, const char *s)
{
    for (; s && *s; s++)
        switch (*s) {
        case '&': fputs("&amp;", f); break;
        case '<': fputs("&lt;", f); break;
        case '>': fputs("&gt;", f); break;
        case '"': fputs("&quot;", f); break;
        default: fputc(*s, f);
        }
}

static const char *get_setting(const char *kind, uint32_t id)
{
    char *key = id ? format("%s %u", kind, id) : xstrdup(kind);
    const char *value = NULL;
    for (size_t i = 0; i < settings_n && !value; i++)
        if (strcmp(settings[i]->key, key) == 0)
            value = settings[i]->value;
    free(key);
    return value;
}

static void put_setting(const char *kind, uint32_t id, const char16 *value)
{
    char *key = id ? format("%s %u", kind, id) : xstrdup(kind);
    Setting *t = NULL;
    for (size_t i = 0; i < settings_n && !t; i++)
        if (strcmp(settings[i]->key, key) == 0)
            t = settings[i];
    if (!t) {
        t = settings_add();
        t->key = key;
    } else {
        free(key);
        free(t->value);
    }
    t->value = to_utf8(value);
}

/* A setting of the object, else of the nearest folder above it that has one. */
static const char *inherited_setting(const char *kind, const Obj *o)
{
    const char *value = NULL;
    for (; o && !value; o = find_obj(o->parent))
        value = get_setting(kind, o->id);
    return value ? value : "";
}

/* Whether the text refers to the object, written as the reference "class.id" that 034's ObjectRef reads. */
static int refers_to(const char *text, const Obj *o)
{
    char ref[32];
    int n = snprintf(ref, sizeof ref, "%u.%u", o->cls, o->id);
    for (const char *p = strstr(text, ref); p; p = strstr(p + 1, ref))
        if ((p == text || !isdigit((unsigned char)p[-1])) && !isdigit((unsigned char)p[n]))
            return 1;
    return 0;
}

/* The value of an attribute of the tag at tag, or NULL. */
static char *attr_of(const char *tag, const char *name)
{
    size_t n = strlen(name);
    for (const char *p = tag + 1; *p && *p != '>'; p++)
        if (isspace((unsigned char)p[-1]) && strncmp(p, name, n) == 0 && p[n] == '=' && (p[n + 1] == '"' || p[n + 1] == '\'')) {
            const char *close = strchr(p + n + 2, p[n + 1]);
            return close ? strndup(p + n + 2, (size_t)(close - p - n - 2)) : NULL;
        }
    return NULL;
}

/* The next tag with the local name (any prefix), or NULL. */
static const char *next_tag(const char *p, const char *local)
{
    size_t n = strlen(local);
    for (p = p ? strchr(p, '<') : NULL; p; p = strchr(p + 1, '<')) {
        const char *name = p + 1, *colon = name;
        while (*colon && (isalnum((unsigned char)*colon) || *colon == '-' || *colon == '_'))
            colon++;
        if (*colon == ':')
            name = colon + 1;
        if (strncmp(name, local, n) == 0 && !isalnum((unsigned char)name[n]) && name[n] != '-' && name[n] != ':')
            return p;
    }
    return NULL;
}

/* The fields of a fieldset: each <object name="..."> of its newest content, as 007's fieldset files list them. */
static size_t fieldset_fields(const Obj *fieldset, char ***out)
{
    char *text = tip_text(fieldset), **names = NULL;
    size_t n = 0;
    for (const char *p = next_tag(text, "object"); p; p = next_tag(p + 1, "object")) {
        char *name = attr_of(p, "name");
        if (name) {
            names = realloc(names, (n + 1) * sizeof(char *));
            names[n++] = name;
        }
    }
    free(text);
    *out = names;
    return n;
}

static void free_strings(char **list, size_t n)
{
    for (size_t i = 0; i < n; i++)
        free(list[i]);
    free(list);
}

/* The project of the object a revision belongs to. */
static ApiError *rev_project(ObjectRef *revRef, Rev **rev, Obj **obj, Obj **project)
{
    TRY(get_rev(revRef, rev));
    *obj = find_obj((*rev)->obj);
    *project = *obj ? find_obj((*obj)->project) : NULL;
    return *project ? NULL : fail(E_NotFound, "REP0020", "Revision %u belongs to no project", revRef->objectId);
}

/* Hands out the objects of a class (and document kind) in a project. */
static ApiError *project_objects(const Obj *project, uint32_t cls, const char *subtype, uint32_t *size, void **data)
{
    ObjectRef parent = { C_Folder, project->id };
    return list_objects(&parent, cls, 1, 0, subtype, NULL, NULL, size, data);
}

/* ------------------------------------------------------------------------------------------ */
/* User messages: left by rejections and promotions, one list per user.                         */

static void fill_message(void *block, UserMessageData *d, const Obj *m)
{
    d->ref.classId = C_UserMessage;
    d->ref.objectId = m->id;
    d->text = block_str(block, m->name);
    d->date = block_str(block, m->created);
    d->read = strcmp(m->extension, "read") == 0;
}

static int message_of(const Obj *m, uint32_t user)
{
    return m->cls == C_UserMessage && !m->deleted && strtoul(m->subtype, NULL, 10) == user;
}

ApiError *GetMessageCollection(void *session, BOOL32 includeReadMessages, uint32_t *count, void **msgs)
{
    GUARD;
    SESSION(s);
    size_t n = 0;
    for (size_t i = 0; i < objs_n; i++)
        n += message_of(objs[i], s->user) && (includeReadMessages || strcmp(objs[i]->extension, "read") != 0);
    UserMessageData *d = block_new(n * sizeof(UserMessageData));
    n = 0;
    for (size_t i = 0; i < objs_n; i++)
        if (message_of(objs[i], s->user) && (includeReadMessages || strcmp(objs[i]->extension, "read") != 0))
            fill_message(d, d + n++, objs[i]);
    *count = (uint32_t)n;
    *msgs = d;
    return NULL;
}

ApiError *SetMessageAsRead(void *session, ObjectRef *msgid, void **msg)
{
    GUARD;
    SESSION(s);
    Obj *m;
    *msg = NULL;
    TRY(get_obj(msgid, &m));
    if (!message_of(m, s->user))
        return fail(E_NotFound, "REP0130", "There is no message %u for %s", msgid->objectId, user_of(s));
    set_str(&m->extension, "read");
    save_store();
    UserMessageData *d = block_new(sizeof(UserMessageData));
    fill_message(d, d, m);
    *msg = d;
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Changesets: objects of a project promoted together. A changeset is "open" until it is       */
/* promoted (its status becomes the status given) or disbanded.                                */

static ApiError *get_changeset(ObjectRef *ref, int open, Obj **out)
{
    TRY(get_obj(ref, out));
    if ((*out)->cls != C_Changeset)
        return fail(E_NotFound, "REP0140", "Object %u is not a changeset", ref->objectId);
    if (open && strcmp((*out)->subtype, "open") != 0)
        return fail(E_Invalid, "REP0141", "Changeset '%s' is %s", (*out)->name, (*out)->subtype);
    return NULL;
}

static void fill_changeset(void *block, ChangesetData *d, const Obj *cs)
{
    d->ref.classId = C_Changeset;
    d->ref.objectId = cs->id;
    d->project.classId = C_Folder;
    d->project.objectId = cs->project;
    d->name = block_str(block, cs->name);
    d->description = block_str(block, cs->description);
    d->status = block_str(block, cs->subtype);
    d->active = strcmp(cs->subtype, "open") == 0;
    d->deleted = cs->deleted;
}

static ChangesetData *changeset_data(const Obj *cs)
{
    ChangesetData *d = block_new(sizeof(ChangesetData));
    fill_changeset(d, d, cs);
    return d;
}

/* The members of a changeset that still exist. */
static size_t cs_members(const Obj *cs, Obj ***out)
{
    size_t n = 0;
    *out = NULL;
    for (const char *p = cs->group; *p; p++) {
        Obj *o = *p == ',' && p[1] ? find_obj((uint32_t)strtoul(p + 1, NULL, 10)) : NULL;
        if (o) {
            *out = realloc(*out, (n + 1) * sizeof(Obj *));
            (*out)[n++] = o;
        }
    }
    return n;
}

ApiError *CreateNewChangeset(void *session, ObjectRef *project, const char16 *name, const char16 *description, void **changeset)
{
    GUARD;
    SESSION(s);
    (void)s;
    *changeset = NULL;
    Obj *p;
    TRY(get_project(project, &p));
    char *n = to_utf8(name);
    if (is_empty(n)) {
        free(n);
        return fail(E_Invalid, "REP0031", "A changeset needs a name");
    }
    Obj *cs = add_obj(C_Changeset, p, n, "open");
    free(cs->description);
    cs->description = to_utf8(description);
    free(n);
    save_store();
    *changeset = changeset_data(cs);
    return NULL;
}

ApiError *ChangesetCollection(void *session, ObjectRef *project, BOOL32 includeDeleted, BOOL32 restrictToActive, uint32_t *size, void **changesets)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *p;
    TRY(get_project(project, &p));
    size_t n = 0;
    Obj **found = NULL;
    for (size_t i = 0; i < objs_n; i++) {
        Obj *cs = objs[i];
        if (cs->cls == C_Changeset && cs->project == p->id && (includeDeleted || !cs->deleted) &&
            (!restrictToActive || strcmp(cs->subtype, "open") == 0)) {
            found = realloc(found, (n + 1) * sizeof(Obj *));
            found[n++] = cs;
        }
    }
    ChangesetData *d = block_new(n * sizeof(ChangesetData));
    for (size_t i = 0; i < n; i++)
        fill_changeset(d, d + i, found[i]);
    free(found);
    *size = (uint32_t)n;
    *changesets = d;
    return NULL;
}

ApiError *GetChangeset(void *session, ObjectRef *stampRef, void **changesets)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *cs;
    *changesets = NULL;
    TRY(get_changeset(stampRef, 0, &cs));
    *changesets = changeset_data(cs);
    return NULL;
}

/* Releases the objects of an open changeset; it stays, disbanded. */
ApiError *DisbandChangeset(void *session, ObjectRef *changeset)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *cs;
    TRY(get_changeset(changeset, 1, &cs));
    set_str(&cs->group, "");
    set_str(&cs->subtype, "disbanded");
    touch(cs);
    save_store();
    return NULL;
}

/* Gives the newest revision of every object of the changeset the status, all or none. */
ApiError *PromoteChangeset(void *session, ObjectRef *changeset, const char16 *status, const char16 *description, char16 **message)
{
    GUARD;
    SESSION(s);
    *message = NULL;
    Obj *cs, **members;
    TRY(get_changeset(changeset, 1, &cs));
    char *st = to_utf8(status), *why = to_utf8(description);
    size_t n = cs_members(cs, &members);
    ApiError *e = n == 0 ? fail(E_Invalid, "REP0142", "Changeset '%s' holds no objects", cs->name) : NULL;
    if (!e && strcmp(st, "accepted") != 0 && strcmp(st, "published") != 0)
        e = fail(E_Argument, "REP0060", "'%s' is not a status a revision can be given", st);
    for (size_t i = 0; i < n && !e; i++) {
        Rev *tip = tip_rev(members[i]->id);
        if (!tip || members[i]->deleted)
            e = fail(E_Invalid, "REP0143", "'%s' has no revision to promote", members[i]->name);
        else if (tip->lockUser)
            e = fail(E_Invalid, "REP0063", "Revision %u of '%s' is being edited by %s", tip->number, members[i]->name, user_name(tip->lockUser));
    }
    if (!e) {
        char *names = xstrdup("");
        for (size_t i = 0; i < n; i++) {
            Rev *tip = tip_rev(members[i]->id);
            set_status(members[i], tip, st);
            char *longer = format("%s%s'%s'", names, i ? ", " : "", members[i]->name);
            free(names);
            names = longer;
            char *text = format("'%s' was %s with changeset '%s'", members[i]->name, st, cs->name);
            if (tip->modifiedBy != s->user)
                post_message(tip->modifiedBy, text);
            free(text);
        }
        set_str(&cs->subtype, st);
        touch(cs);
        save_store();
        char *text = format("Changeset '%s' %s: %zu objects (%s)%s%s", cs->name, st, n, names, is_empty(why) ? "" : ". ", why);
        log_line(text);
        *message = to_utf16(text);
        free(text);
        free(names);
    }
    free(members);
    free(st);
    free(why);
    return e;
}

/* The working changeset of each project is kept with the session. */
static size_t working_index(Session *s, uint32_t project)
{
    for (size_t i = 0; i < s->nchangesets; i++) {
        Obj *cs = find_obj(s->changesets[i]);
        if (cs && cs->project == project)
            return i;
    }
    return s->nchangesets;
}

ApiError *GetWorkingChangesetForProject(void *session, ObjectRef *project, ObjectRef *changeset)
{
    GUARD;
    SESSION(s);
    Obj *p;
    TRY(get_project(project, &p));
    size_t i = working_index(s, p->id);
    changeset->classId = i < s->nchangesets ? C_Changeset : 0;
    changeset->objectId = i < s->nchangesets ? s->changesets[i] : 0;
    return NULL;
}

ApiError *SetWorkingChangesetForProject(void *session, ObjectRef *project, ObjectRef *newActiveChangeset, void **activeChangeset)
{
    GUARD;
    SESSION(s);
    *activeChangeset = NULL;
    Obj *p, *cs;
    TRY(get_project(project, &p));
    TRY(get_changeset(newActiveChangeset, 1, &cs));
    if (cs->project != p->id)
        return fail(E_Invalid, "REP0144", "Changeset '%s' is not a changeset of '%s'", cs->name, p->name);
    size_t i = working_index(s, p->id);
    if (i == s->nchangesets)
        s->changesets = realloc(s->changesets, ++s->nchangesets * sizeof(uint32_t));
    s->changesets[i] = cs->id;
    *activeChangeset = changeset_data(cs);
    return NULL;
}

ApiError *ClearWorkingChangesetForProject(void *session, ObjectRef *project)
{
    GUARD;
    SESSION(s);
    Obj *p;
    TRY(get_project(project, &p));
    size_t i = working_index(s, p->id);
    if (i < s->nchangesets)
        s->changesets[i] = s->changesets[--s->nchangesets];
    return NULL;
}

ApiError *GetChangesetObjects(void *session, ObjectRef *changeset, uint32_t *count, void **collection)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *cs, **members;
    TRY(get_changeset(changeset, 0, &cs));
    size_t n = cs_members(cs, &members);
    ObjectRef *refs = block_new(n * sizeof(ObjectRef));
    for (size_t i = 0; i < n; i++) {
        refs[i].classId = members[i]->cls;
        refs[i].objectId = members[i]->id;
    }
    free(members);
    *count = (uint32_t)n;
    *collection = refs;
    return NULL;
}

/*
 * Adds (mode 0), sets (1) or removes (2) objects of an open changeset. Each must be a versioned
 * object of the changeset's project and in no other open changeset.
 */
static ApiError *change_members(void *session, ObjectRef *changeset, uint32_t count, ObjectRef *refs, int mode)
{
    SESSION(s);
    (void)s;
    Obj *cs;
    TRY(get_changeset(changeset, 1, &cs));
    for (uint32_t i = 0; i < count && mode != 2; i++) {
        Obj *o;
        TRY(get_obj(&refs[i], &o));
        if (is_folder_class(o->cls) || !tip_rev(o->id) || o->deleted)
            return fail(E_Invalid, "REP0145", "'%s' is not a versioned object", o->name);
        if (o->project != cs->project)
            return fail(E_Invalid, "REP0146", "'%s' is not in the project of changeset '%s'", o->name, cs->name);
        for (size_t j = 0; j < objs_n; j++)
            if (objs[j] != cs && objs[j]->cls == C_Changeset && !objs[j]->deleted && strcmp(objs[j]->subtype, "open") == 0 &&
                cs_has(objs[j], o->id))
                return fail(E_Invalid, "REP0147", "'%s' is already in changeset '%s'", o->name, objs[j]->name);
    }
    if (mode == 1)
        set_str(&cs->group, "");
    for (uint32_t i = 0; i < count; i++) {
        char key[16];
        snprintf(key, sizeof key, ",%u,", refs[i].objectId);
        char *at = strstr(cs->group, key);
        if (mode == 2 && at) {
            memmove(at, at + strlen(key) - 1, strlen(at + strlen(key) - 1) + 1);
            if (strcmp(cs->group, ",") == 0)
                set_str(&cs->group, "");
        } else if (mode != 2 && !at) {
            char *longer = format("%s%s%u,", cs->group, *cs->group ? "" : ",", refs[i].objectId);
            free(cs->group);
            cs->group = longer;
        }
    }
    touch(cs);
    save_store();
    return NULL;
}

ApiError *AddChangesetObjects(void *session, ObjectRef *changeset, uint32_t count, ObjectRef *collection)
{
    GUARD;
    return change_members(session, changeset, count, collection, 0);
}

ApiError *SetChangesetObjects(void *session, ObjectRef *changeset, uint32_t count, ObjectRef *collection)
{
    GUARD;
    return change_members(session, changeset, count, collection, 1);
}

ApiError *RemoveChangesetObjects(void *session, ObjectRef *changeset, uint32_t count, ObjectRef *collection)
{
    GUARD;
    return change_members(session, changeset, count, collection, 2);
}

/* The objects of a changeset with their newest revisions, as XML. */
ApiError *ChangesetSummary(void *session, ObjectRef *changeset, void **summary)
{
    GUARD;
    SESSION(s);
    (void)s;
    *summary = NULL;
    Obj *cs, **members;
    TRY(get_changeset(changeset, 0, &cs));
    size_t n = cs_members(cs, &members), size;
    char *text;
    FILE *f = open_memstream(&text, &size);
    fputs("<ChangesetSummary name=\"", f);
    put_xml(f, cs->name);
    fprintf(f, "\" status=\"%s\" objects=\"%zu\">\n", cs->subtype, n);
    for (size_t i = 0; i < n; i++) {
        Rev *tip = tip_rev(members[i]->id), *lock = locked_rev(members[i]->id);
        fprintf(f, "  <Object class=\"%u\" id=\"%u\" name=\"", members[i]->cls, members[i]->id);
        put_xml(f, members[i]->name);
        fprintf(f, "\" revision=\"%u\" status=\"%s\" lockedBy=\"", tip ? tip->number : 0, tip ? tip->status : "");
        put_xml(f, lock ? user_name(lock->lockUser) : "");
        fputs("\"/>\n", f);
    }
    fputs("</ChangesetSummary>\n", f);
    fclose(f);
    free(members);
    *summary = buffer_out(text, size);
    free(text);
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Authorizations: roles users have on objects.                                                */

ApiError *GetAllAutorizationsForUserAndObject(void *session, uint32_t userId, ObjectRef *objRef, uint32_t *count, void **authsPtr)
{
    GUARD;
    SESSION(s);
    (void)s;
    size_t n = 0;
    AuthorizationData *d = block_new(auths_n * sizeof(AuthorizationData));
    for (size_t i = 0; i < auths_n; i++) {
        Auth *a = auths[i];
        if ((!userId || a->user == userId) && (!objRef->objectId || a->obj == objRef->objectId) && find_user(a->user) && find_role(a->role)) {
            d[n].userId = a->user;
            d[n].object.classId = a->cls;
            d[n].object.objectId = a->obj;
            d[n++].roleId = a->role;
        }
    }
    *count = (uint32_t)n;
    *authsPtr = d;
    return NULL;
}

static Auth *find_auth(uint32_t user, uint32_t obj, uint32_t role)
{
    for (size_t i = 0; i < auths_n; i++)
        if (auths[i]->user == user && auths[i]->obj == obj && auths[i]->role == role)
            return auths[i];
    return NULL;
}

static void remove_auths(uint32_t user, uint32_t obj, uint32_t role)
{
    size_t keep = 0;
    for (size_t i = 0; i < auths_n; i++) {
        Auth *a = auths[i];
        if (a->user == user && (!obj || a->obj == obj) && (!role || a->role == role))
            free(a);
        else
            auths[keep++] = a;
    }
    auths_n = keep;
}

static void add_auth(uint32_t user, const Obj *o, uint32_t role)
{
    if (find_auth(user, o->id, role))
        return;
    Auth *a = auths_add();
    a->user = user;
    a->cls = o->cls;
    a->obj = o->id;
    a->role = role;
}

/* Mode 0 replaces the user's roles on the object with those given, 1 adds them, 2 takes them away. */
ApiError *PutAuthorizations(void *session, uint32_t userId, ObjectRef *objRef, uint32_t count, AuthorizationData *auths, int32_t mode)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *o;
    if (!find_user(userId))
        return fail(E_NotFound, "REP0070", "There is no user %u", userId);
    TRY(get_obj(objRef, &o));
    if (mode < 0 || mode > 2)
        return fail(E_Argument, "REP0150", "%d is not a mode of putting authorizations", mode);
    for (uint32_t i = 0; i < count; i++)
        if (!find_role(auths[i].roleId))
            return fail(E_NotFound, "REP0072", "There is no role %u", auths[i].roleId);
    if (mode == 0)
        remove_auths(userId, o->id, 0);
    for (uint32_t i = 0; i < count; i++) {
        if (mode == 2)
            remove_auths(userId, o->id, auths[i].roleId);
        else
            add_auth(userId, o, auths[i].roleId);
    }
    save_store();
    return NULL;
}

/* Gives (add) or takes away the roles named on the projects named, both comma-separated; reset first takes every role away. */
ApiError *ChangeAuthorization(void *session, const char16 *userName, const char16 *roleNames, const char16 *projectNames, BOOL32 add, BOOL32 reset)
{
    GUARD;
    SESSION(s);
    (void)s;
    char *un = to_utf8(userName), *rn = to_utf8(roleNames), *pn = to_utf8(projectNames), *save1 = NULL, *save2 = NULL;
    User *u = find_user_name(un);
    ApiError *e = u ? check_roles(rn) : fail(E_NotFound, "REP0070", "There is no user '%s'", un);
    char *projects = xstrdup(pn);
    for (char *p = strtok_r(projects, ",", &save1); p && !e; p = strtok_r(NULL, ",", &save1))
        if (!find_project_name(trim(p)))
            e = fail(E_NotFound, "REP0023", "There is no project '%s'", trim(p));
    if (!e) {
        if (reset)
            remove_auths(u->id, 0, 0);
        strcpy(projects, pn);
        for (char *p = strtok_r(projects, ",", &save1); p; p = strtok_r(NULL, ",", &save1)) {
            Obj *project = find_project_name(trim(p));
            char *roles = xstrdup(rn);
            for (char *r = strtok_r(roles, ",", &save2); r; r = strtok_r(NULL, ",", &save2)) {
                Role *role = find_role_name(trim(r));
                if (add)
                    add_auth(u->id, project, role->id);
                else
                    remove_auths(u->id, project->id, role->id);
            }
            free(roles);
        }
        save_store();
    }
    free(projects);
    free(un);
    free(rn);
    free(pn);
    return e;
}

/* ------------------------------------------------------------------------------------------ */
/* Template code and libraries. Compiling and running them is the composition engine's work;   */
/* here a line "parameter <name> [<type>]" of template code declares a parameter, a line       */
/* "function <name>..." of a library a function, and a run puts out the code's other lines     */
/* with each $name replaced by the parameter's value, then the data it was given.              */

typedef struct { char **names, **details; size_t n; } Decls;

/* The declarations of the keyword in the text; what is wrong with them goes to errors, a line each. */
static void read_decls(const char *text, const char *keyword, Decls *d, FILE *errors)
{
    size_t k = strlen(keyword), line = 0;
    memset(d, 0, sizeof *d);
    for (const char *p = text; *p; ) {
        const char *end = strchr(p, '\n');
        size_t len = end ? (size_t)(end - p) : strlen(p);
        char *l = strndup(p, len), *t = trim(l);
        line++;
        if (strncmp(t, keyword, k) == 0 && (t[k] == 0 || isspace((unsigned char)t[k]))) {
            char *name = trim(t + k), *rest = name;
            while (*rest && (isalnum((unsigned char)*rest) || *rest == '_'))
                rest++;
            char *detail = xstrdup(trim(rest));
            *rest = 0;
            int twice = 0;
            for (size_t i = 0; i < d->n; i++)
                twice |= strcmp(d->names[i], name) == 0;
            if (!*name && errors)
                fprintf(errors, "line %zu: a %s needs a name\n", line, keyword);
            else if (twice && errors)
                fprintf(errors, "line %zu: %s '%s' is declared twice\n", line, keyword, name);
            if (*name && !twice) {
                d->names = realloc(d->names, (d->n + 1) * sizeof(char *));
                d->details = realloc(d->details, (d->n + 1) * sizeof(char *));
                d->names[d->n] = xstrdup(name);
                d->details[d->n++] = detail;
            } else {
                free(detail);
            }
        }
        free(l);
        p += len + (end ? 1 : 0);
    }
}

static void free_decls(Decls *d)
{
    free_strings(d->names, d->n);
    free_strings(d->details, d->n);
}

/* The errors of the code of a revision, "" when it compiles. */
static char *code_errors(const Rev *r, Decls *decls)
{
    Obj *o = find_obj(r->obj);
    char *text = rev_text(r->id), *errors;
    size_t size;
    Decls own;
    FILE *f = open_memstream(&errors, &size);
    read_decls(text, o && o->cls == C_Library ? "function" : "parameter", decls ? decls : &own, f);
    fclose(f);
    if (!decls)
        free_decls(&own);
    free(text);
    return errors;
}

static ApiError *code_revision(ObjectRef *revRef, Rev **r)
{
    TRY(get_rev(revRef, r));
    Obj *o = find_obj((*r)->obj);
    if (!o || (o->cls != C_Model && o->cls != C_Library))
        return fail(E_Invalid, "REP0160", "Revision %u is not a revision of template code or a library", revRef->objectId);
    return NULL;
}

ApiError *CompileMastertemplatecode(void *session, ObjectRef *mastertemplatecodeRevRef, uint32_t *genId, BOOL32 *isCompiled)
{
    GUARD;
    SESSION(s);
    Rev *r;
    TRY(code_revision(mastertemplatecodeRevRef, &r));
    char *errors = code_errors(r, NULL);
    *isCompiled = is_empty(errors);
    *genId = r->gen;
    char *text = format("%s compiled revision %u of template code %u: %s", user_of(s), r->number, r->obj, *isCompiled ? "no errors" : errors);
    log_line(text);
    free(text);
    free(errors);
    return NULL;
}

ApiError *CompileMastertemplatecode2(void *session, ObjectRef *mastertemplatecodeRevRef, BOOL32 *isCompiled)
{
    uint32_t genId;
    return CompileMastertemplatecode(session, mastertemplatecodeRevRef, &genId, isCompiled);
}

ApiError *ErrorDocumentContent(void *session, ObjectRef *objRef, void **objRefContent)
{
    GUARD;
    SESSION(s);
    (void)s;
    *objRefContent = NULL;
    Rev *r;
    TRY(code_revision(objRef, &r));
    char *errors = code_errors(r, NULL);
    *objRefContent = text_content(objRef, r->gen, errors);
    free(errors);
    return NULL;
}

/* Hands out declarations as NamedData: the name, and the type or signature as description. */
static void decls_out(Decls *d, const char *prefix, uint32_t *size, void **data)
{
    NamedData *out = block_new(d->n * sizeof(NamedData));
    for (size_t i = 0; i < d->n; i++) {
        char *description = format("%s%s", prefix, is_empty(d->details[i]) && !*prefix ? "string" : d->details[i]);
        out[i].id = (uint32_t)(i + 1);
        out[i].name = block_str(out, d->names[i]);
        out[i].description = block_str(out, description);
        free(description);
    }
    *size = (uint32_t)d->n;
    *data = out;
}

ApiError *GetMasterTemplateCodeParameters(void *session, ObjectRef *revision, uint32_t *size, void **parameters)
{
    GUARD;
    SESSION(s);
    (void)s;
    Rev *r;
    Decls d;
    TRY(code_revision(revision, &r));
    free(code_errors(r, &d));
    decls_out(&d, "", size, parameters);
    free_decls(&d);
    return NULL;
}

/* The functions the newest revisions of the project's libraries declare. */
ApiError *AvailableLibraryFunctions(void *session, ObjectRef *project, uint32_t *count, void **functions)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *p;
    TRY(get_project(project, &p));
    Decls all = { 0 };
    for (size_t i = 0; i < objs_n; i++) {
        Rev *tip = objs[i]->cls == C_Library && objs[i]->project == p->id && !objs[i]->deleted ? tip_rev(objs[i]->id) : NULL;
        Decls d;
        if (!tip)
            continue;
        free(code_errors(tip, &d));
        for (size_t j = 0; j < d.n; j++) {
            all.names = realloc(all.names, (all.n + 1) * sizeof(char *));
            all.details = realloc(all.details, (all.n + 1) * sizeof(char *));
            all.names[all.n] = xstrdup(d.names[j]);
            all.details[all.n++] = format("%s: %s", objs[i]->name, d.details[j]);
        }
        free_decls(&d);
    }
    decls_out(&all, "", count, functions);
    free_decls(&all);
    return NULL;
}

/* The value of a parameter in lines of "name<TAB>type<TAB>value" or "name=value", or NULL. */
static char *value_of(const char *values, const char *name, size_t n)
{
    for (const char *p = values; p && *p; p = strchr(p, '\n') ? strchr(p, '\n') + 1 : NULL) {
        if (strncmp(p, name, n) != 0 || (p[n] != '\t' && p[n] != '='))
            continue;
        const char *v = p + n + 1, *end = strchr(v, '\n');
        if (p[n] == '\t') {
            const char *tab = strchr(v, '\t');
            v = tab && (!end || tab < end) ? tab + 1 : end ? end : v + strlen(v);
        }
        return strndup(v, end ? (size_t)(end - v) : strlen(v));
    }
    return NULL;
}

/* What a run of the code gives: its lines but the declarations, with $name replaced, then the data. */
static char *compose(const char *title, const char *code, const char *values, const char *data)
{
    char *out;
    size_t size;
    FILE *f = open_memstream(&out, &size);
    fprintf(f, "%s\n\n", title);
    for (const char *p = code; *p; ) {
        const char *end = strchr(p, '\n');
        size_t len = end ? (size_t)(end - p) : strlen(p);
        char *l = strndup(p, len), *copy = xstrdup(l), *t = trim(copy);
        if (strncmp(t, "parameter", 9) != 0 || (t[9] && !isspace((unsigned char)t[9]))) {
            for (const char *c = l; *c; ) {
                size_t n = 0;
                if (*c == '$')
                    while (isalnum((unsigned char)c[1 + n]) || c[1 + n] == '_')
                        n++;
                char *name = n ? strndup(c + 1, n) : NULL, *v = n ? value_of(values, name, n) : NULL;
                if (v) {
                    fputs(v, f);
                    c += n + 1;
                } else {
                    fputc(*c++, f);
                }
                free(v);
                free(name);
            }
            fputc('\n', f);
        }
        free(copy);
        free(l);
        p += len + (end ? 1 : 0);
    }
    if (!is_empty(data))
        fprintf(f, "\n%s\n", data);
    fclose(f);
    return out;
}

ApiError *RunMastertemplatecode(void *session, ObjectRef *mastertemplatecode, void **testModelData)
{
    GUARD;
    SESSION(s);
    *testModelData = NULL;
    Obj *o;
    Rev *r;
    TRY(get_obj(mastertemplatecode, &o));
    TRY(view_revision(s, o, "", 0, &r));
    char *code = rev_text(r->id), *title = format("%s, revision %u", o->name, r->number), *doc = compose(title, code, "", "");
    *testModelData = buffer_out(doc, strlen(doc));
    free(code);
    free(title);
    free(doc);
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Document templates. A revision's content is the reference "class.id" of the template code,  */
/* quick or static document it is based on, then its parameters, a line each.                  */

static char *template_text(const DocumenttemplateRevisionData *d)
{
    char *parameters = to_utf8(d ? d->parameters : NULL);
    char *text = format("%u.%u\n%s", d ? d->masterTemplateCode.classId : 0, d ? d->masterTemplateCode.objectId : 0, parameters);
    free(parameters);
    return text;
}

/* The object a template is based on, and its parameter lines. */
static Obj *template_base(const char *text, const char **values)
{
    const char *dot = strchr(text, '.'), *end = strchr(text, '\n');
    *values = end ? end + 1 : "";
    Obj *o = dot ? find_obj((uint32_t)strtoul(dot + 1, NULL, 10)) : NULL;
    return o && !o->deleted ? o : NULL;
}

static ApiError *check_base(ObjectRef *ref)
{
    Obj *o;
    if (!ref->objectId)
        return NULL;
    TRY(get_obj(ref, &o));
    if (o->cls != C_Model && o->cls != C_Quickdocument && o->cls != C_Staticdocument)
        return fail(E_Invalid, "REP0161", "'%s' is not template code, a quick document or a static document", o->name);
    return NULL;
}

ApiError *CreateNewDocumenttemplate(void *session, ObjectRef *project, const char16 *name, const char16 *description, const char16 *revisionTitle,
                                    DocumenttemplateRevisionData *newRevision, void **newDocumenttemplate)
{
    GUARD;
    if (newRevision)
        TRY(check_base(&newRevision->masterTemplateCode));
    TRY(create_object(session, project, C_Documenttemplate, name, "", "", newDocumenttemplate));
    Obj *o = find_obj(((ObjectData *)*newDocumenttemplate)->ref.objectId);
    Rev *r = tip_rev(o->id);
    free(o->description);
    o->description = to_utf8(description);
    free(r->description);
    r->description = to_utf8(revisionTitle);
    char *text = template_text(newRevision);
    write_content(r->id, (const uint8_t *)text, (uint32_t)strlen(text));
    free(text);
    save_store();
    return NULL;
}

/* A template beside the object, based on it, with the parameters its code declares. */
ApiError *CreateNewDocumenttemplateFromObject(void *session, ObjectRef *objectRef, void **newDocumenttemplate)
{
    GUARD;
    Obj *o;
    *newDocumenttemplate = NULL;
    TRY(get_obj(objectRef, &o));
    ObjectRef base = { o->cls, o->id }, parent = { C_Folder, o->parent };
    TRY(check_base(&base));
    char16 *name = to_utf16(o->name);
    ApiError *e = create_object(session, &parent, C_Documenttemplate, name, "", "", newDocumenttemplate);
    free(name);
    if (e)
        return e;
    Rev *r = tip_rev(((ObjectData *)*newDocumenttemplate)->ref.objectId), *code = tip_rev(o->id);
    Decls d = { 0 };
    if (o->cls == C_Model && code)
        free(code_errors(code, &d));
    char *text = format("%u.%u\n", o->cls, o->id);
    for (size_t i = 0; i < d.n; i++) {
        char *longer = format("%s%s\t%s\t\n", text, d.names[i], is_empty(d.details[i]) ? "string" : d.details[i]);
        free(text);
        text = longer;
    }
    free_decls(&d);
    write_content(r->id, (const uint8_t *)text, (uint32_t)strlen(text));
    free(text);
    return NULL;
}

ApiError *SaveDocumenttemplateRevision(void *session, ObjectRef *documenttemplateRevision, uint32_t generationId,
                                       DocumenttemplateRevisionData *documenttemplateContent, uint32_t *genId)
{
    GUARD;
    SESSION(s);
    *genId = 0;
    if (documenttemplateContent)
        TRY(check_base(&documenttemplateContent->masterTemplateCode));
    char *text = template_text(documenttemplateContent);
    DataBuffer buffer = { (uint32_t)strlen(text), (uint8_t *)text };
    ApiError *e = save_content(s, documenttemplateRevision, generationId, &buffer, genId);
    free(text);
    if (e || !documenttemplateContent || !documenttemplateContent->description)
        return e;
    Rev *r = find_rev(documenttemplateRevision->objectId);
    free(r->description);
    r->description = to_utf8(documenttemplateContent->description);
    save_store();
    return NULL;
}

/* The revision of a template to run: the newest with the status ("" or "wip": the newest of all). */
static ApiError *template_revision(Session *s, ObjectRef *ref, const char16 *status, Obj **o, Rev **r, char **text)
{
    TRY(get_obj(ref, o));
    char *st = to_utf8(status);
    ApiError *e = view_revision(s, *o, st, 1, r);
    free(st);
    if (!e)
        *text = rev_text((*r)->id);
    return e;
}

ApiError *RunDocumenttemplate(void *session, ObjectRef *documenttemplate, const char16 *status, TestParameters *parameters, void **testModelData)
{
    GUARD;
    SESSION(s);
    *testModelData = NULL;
    Obj *o, *data = NULL;
    Rev *r;
    char *text;
    const char *own;
    if (parameters && parameters->testdata.objectId)
        TRY(get_obj(&parameters->testdata, &data));
    TRY(template_revision(s, documenttemplate, status, &o, &r, &text));
    Obj *base = template_base(text, &own);
    char *given = to_utf8(parameters ? parameters->parameters : NULL), *language = to_utf8(parameters ? parameters->language : NULL);
    char *values = format("%s\n%s", given, own), *code = base ? tip_text(base) : xstrdup("");
    char *title = format("%s, revision %u%s%s", o->name, r->number, is_empty(language) ? "" : ", ", language);
    char *testdata = data ? tip_text(data) : xstrdup("");
    char *doc = compose(title, code, values, testdata);
    *testModelData = buffer_out(doc, strlen(doc));
    free(doc);
    free(testdata);
    free(title);
    free(code);
    free(values);
    free(language);
    free(given);
    free(text);
    return NULL;
}

/* The model data a run would take: the template, what it is based on, the parameters and the test data. */
static void prepare_xml(FILE *f, Obj *o, Rev *r, const char *text, const char *given, const char *language, ObjectRef *testdata)
{
    const char *own;
    Obj *base = template_base(text, &own);
    fprintf(f, "  <Documenttemplate id=\"%u\" revision=\"%u\" name=\"", o->id, r->number);
    put_xml(f, o->name);
    fprintf(f, "\" base=\"%u.%u\" language=\"", base ? base->cls : 0, base ? base->id : 0);
    put_xml(f, language);
    fprintf(f, "\" testdata=\"%u\">\n", testdata ? testdata->objectId : 0);
    char *values = format("%s\n%s", given, own), *seen = xstrdup("\n");
    for (const char *p = values; *p; ) {
        const char *end = strchr(p, '\n'), *sep = strpbrk(p, "\t=");
        size_t len = end ? (size_t)(end - p) : strlen(p);
        char *name = sep && sep < p + len ? strndup(p, (size_t)(sep - p)) : NULL, *key = format("\n%s\n", name);
        if (name && !strstr(seen, key)) {
            char *value = value_of(values, name, strlen(name)), *more = format("%s%s\n", seen, name);
            free(seen);
            seen = more;
            fputs("    <Parameter name=\"", f);
            put_xml(f, name);
            fputs("\" value=\"", f);
            put_xml(f, value);
            fputs("\"/>\n", f);
            free(value);
        }
        free(name);
        free(key);
        p += len + (end ? 1 : 0);
    }
    free(seen);
    free(values);
    fputs("  </Documenttemplate>\n", f);
}

static ApiError *prepare(void *session, ObjectRef *ref, const char16 *status, TestParameters *parameters, int pack, void **prepareModelData)
{
    SESSION(s);
    *prepareModelData = NULL;
    Obj *o;
    Rev *r;
    char *text, *out;
    size_t size;
    TRY(template_revision(s, ref, status, &o, &r, &text));
    char *given = to_utf8(parameters ? parameters->parameters : NULL), *language = to_utf8(parameters ? parameters->language : NULL);
    FILE *f = open_memstream(&out, &size);
    fputs("<PrepareModelData>\n", f);
    if (!pack) {
        prepare_xml(f, o, r, text, given, language, parameters ? &parameters->testdata : NULL);
    } else {
        /* A pack holds the document templates of its project that its content refers to. */
        for (size_t i = 0; i < objs_n; i++) {
            Obj *t = objs[i];
            Rev *tip = t->cls == C_Documenttemplate && !t->deleted && t->project == o->project && refers_to(text, t) ? tip_rev(t->id) : NULL;
            if (tip) {
                char *own = rev_text(tip->id);
                prepare_xml(f, t, tip, own, given, language, parameters ? &parameters->testdata : NULL);
                free(own);
            }
        }
    }
    fputs("</PrepareModelData>\n", f);
    fclose(f);
    *prepareModelData = buffer_out(out, size);
    free(out);
    free(given);
    free(language);
    free(text);
    return NULL;
}

ApiError *PrepareDocumenttemplatecode(void *session, ObjectRef *documenttemplate, const char16 *status, TestParameters *parameters, void **prepareModelData)
{
    GUARD;
    return prepare(session, documenttemplate, status, parameters, 0, prepareModelData);
}

ApiError *PrepareDocumentTemplatePackRun(void *session, ObjectRef *documentpacktemplate, const char16 *status, TestParameters *parameters,
                                         void **prepareModelData)
{
    GUARD;
    return prepare(session, documentpacktemplate, status, parameters, 1, prepareModelData);
}

/* The templates whose revision of the status (the newest for none) is based on or names the object. */
ApiError *DocumenttemplateCollectionUsing(void *session, ObjectRef *objectref, const char16 *status, BOOL32 includeDeleted, uint32_t *size,
                                          void **documenttemplates)
{
    GUARD;
    SESSION(s);
    Obj *used;
    TRY(get_obj(objectref, &used));
    char *st = to_utf8(status);
    ObjList l = { 0 };
    for (size_t i = 0; i < objs_n; i++) {
        Obj *t = objs[i];
        Rev *r;
        if (t->cls != C_Documenttemplate || (t->deleted && !includeDeleted))
            continue;
        ApiError *none = view_revision(s, t, st, 1, &r);
        if (none) {
            free(none);
            continue;
        }
        char *text = rev_text(r->id);
        if (refers_to(text, used))
            objlist_add(&l, t);
        free(text);
    }
    free(st);
    objlist_out(&l, size, documenttemplates);
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Editor support: what the project of the revision being edited offers.                       */

#define AVAILABLE_ENTRY(fn, cls, subtype) \
    ApiError *fn(void *session, ObjectRef *editRevision, uint32_t *count, void **data) \
    { GUARD; SESSION(s); (void)s; Rev *r; Obj *o, *p; TRY(rev_project(editRevision, &r, &o, &p)); \
      return project_objects(p, cls, subtype, count, data); }

AVAILABLE_ENTRY(AvailableTextblocks, C_Textblock, NULL) AVAILABLE_ENTRY(AvailableQForms, C_Form, "qform")
AVAILABLE_ENTRY(AvailableViews, C_View, NULL)

/* Each field of each fieldset of the project. */
ApiError *AvailableFields(void *session, ObjectRef *editRevision, uint32_t *count, void **textblocks)
{
    GUARD;
    SESSION(s);
    (void)s;
    Rev *r;
    Obj *o, *p;
    TRY(rev_project(editRevision, &r, &o, &p));
    size_t n = 0;
    for (int pass = 0; pass < 2; pass++) {
        FieldData *d = pass ? block_new(n * sizeof(FieldData)) : NULL;
        n = 0;
        for (size_t i = 0; i < objs_n; i++) {
            Obj *fs = objs[i];
            char **fields;
            if (fs->cls != C_Fieldset || fs->deleted || fs->project != p->id)
                continue;
            size_t nf = fieldset_fields(fs, &fields);
            for (size_t j = 0; j < nf; j++, n++)
                if (d) {
                    d[n].fieldset.classId = C_Fieldset;
                    d[n].fieldset.objectId = fs->id;
                    d[n].fieldsetName = block_str(d, fs->name);
                    d[n].fieldsetDescription = block_str(d, fs->description);
                    d[n].projectName = block_str(d, p->name);
                    d[n].fieldId = (uint32_t)(j + 1);
                    d[n].fieldName = block_str(d, fields[j]);
                    d[n].fieldDescription = block_str(d, "");
                }
            free_strings(fields, nf);
        }
        *textblocks = d;
    }
    *count = (uint32_t)n;
    return NULL;
}

/* The objects of a class (and kind) of the project as XML elements; with refs, each lists the objects of class refs its content names. */
static void objects_xml(FILE *f, const Obj *p, uint32_t cls, const char *subtype, const char *element, uint32_t refs, const char *refElement)
{
    for (size_t i = 0; i < objs_n; i++) {
        Obj *o = objs[i];
        if (o->cls != cls || o->deleted || o->project != p->id || (subtype && strcmp(o->subtype, subtype) != 0))
            continue;
        fprintf(f, "  <%s id=\"%u\" name=\"", element, o->id);
        put_xml(f, o->name);
        fputc('"', f);
        char *text = refs ? tip_text(o) : NULL, **fields = NULL;
        size_t nf = cls == C_Fieldset ? fieldset_fields(o, &fields) : 0;
        fputs(refs || nf ? ">\n" : "/>\n", f);
        for (size_t j = 0; j < nf; j++) {
            fputs("    <object name=\"", f);
            put_xml(f, fields[j]);
            fputs("\"/>\n", f);
        }
        for (size_t j = 0; refs && j < objs_n; j++)
            if (objs[j]->cls == refs && !objs[j]->deleted && refers_to(text, objs[j])) {
                fprintf(f, "    <%s id=\"%u\" name=\"", refElement, objs[j]->id);
                put_xml(f, objs[j]->name);
                fputs("\"/>\n", f);
            }
        if (refs || nf)
            fprintf(f, "  </%s>\n", element);
        free(text);
        free_strings(fields, nf);
    }
}

/* Kinds of document: 1 databackbone, 2 fieldsets, 3 qforms, 4 textblocks, 5 views, 6 views with their textblocks. */
ApiError *GetDataXML(void *session, uint32_t xmltype, ObjectRef *contentwizardRevision, void **objRevisionContent)
{
    GUARD;
    SESSION(s);
    (void)s;
    *objRevisionContent = NULL;
    Rev *r;
    Obj *o, *p;
    TRY(rev_project(contentwizardRevision, &r, &o, &p));
    static const char *roots[] = { "", "databackbone", "fieldsets", "qforms", "textblocks", "views", "views" };
    if (xmltype < 1 || xmltype > 6)
        return fail(E_Argument, "REP0170", "%u is not a kind of editor document", xmltype);
    char *text;
    size_t size;
    FILE *f = open_memstream(&text, &size);
    if (xmltype == 1) {
        char *dbb = NULL;
        for (size_t i = 0; i < objs_n && !dbb; i++)
            if (objs[i]->cls == C_Databackbone && objs[i]->project == p->id && !objs[i]->deleted)
                dbb = tip_text(objs[i]);
        fputs(dbb ? dbb : "", f);
        free(dbb);
    } else {
        fprintf(f, "<%s project=\"", roots[xmltype]);
        put_xml(f, p->name);
        fputs("\">\n", f);
        if (xmltype == 2)
            objects_xml(f, p, C_Fieldset, NULL, "fieldset", 0, NULL);
        else if (xmltype == 3)
            objects_xml(f, p, C_Form, "qform", "qform", 0, NULL);
        else if (xmltype == 4)
            objects_xml(f, p, C_Textblock, NULL, "textblock", 0, NULL);
        else
            objects_xml(f, p, C_View, NULL, "view", xmltype == 6 ? C_Textblock : 0, "textblock");
        fprintf(f, "</%s>\n", roots[xmltype]);
    }
    fclose(f);
    *objRevisionContent = text_content(contentwizardRevision, r->gen, text);
    free(text);
    return NULL;
}

/* The objects of the project whose newest content names the textblock. */
ApiError *TextblockRevisionImpactCollection(void *session, ObjectRef *textblockRevision, uint32_t *size, void **textblockImpactCollection)
{
    GUARD;
    SESSION(s);
    (void)s;
    Rev *r;
    Obj *textblock, *p;
    TRY(rev_project(textblockRevision, &r, &textblock, &p));
    ObjList l = { 0 };
    for (size_t i = 0; i < objs_n; i++) {
        Obj *o = objs[i];
        if (o == textblock || o->deleted || o->project != p->id || is_folder_class(o->cls) || !tip_rev(o->id))
            continue;
        char *text = tip_text(o);
        if (refers_to(text, textblock))
            objlist_add(&l, o);
        free(text);
    }
    objlist_out(&l, size, textblockImpactCollection);
    return NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* Configuration of folders, projects and the instance. A folder without settings of its own   */
/* has those of the nearest folder above it.                                                   */

static SettingsData *settings_out(const char *value)
{
    SettingsData *d = block_new(sizeof(SettingsData));
    d->settings = block_str(d, value);
    return d;
}

static ApiError *config_of(void *session, ObjectRef *ref, const char *kind, int folder, void **out)
{
    SESSION(s);
    (void)s;
    Obj *o;
    *out = NULL;
    TRY(get_obj(ref, &o));
    if (folder && !is_folder_class(o->cls))
        return fail(E_Invalid, "REP0180", "'%s' is not a folder", o->name);
    *out = settings_out(inherited_setting(kind, o));
    return NULL;
}

#define TAB_ENTRY(fn, kind) \
    ApiError *fn(void *session, ObjectRef *objRef, void **tabPtr) { GUARD; return config_of(session, objRef, kind, 0, tabPtr); }

TAB_ENTRY(GetGeneralTab, "general") TAB_ENTRY(GetTestModelTab, "testmodel") TAB_ENTRY(GetStyleDocumentTab, "styledocument")
TAB_ENTRY(GetProjectTab, "project")

/* A tab left out (or without settings) stays as it is. */
ApiError *SetProjectConfig(void *session, ObjectRef *objRef, SettingsData *cfgGeneral, SettingsData *cfgTest, SettingsData *cfgStyle,
                           SettingsData *cfgProject)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *o;
    TRY(get_obj(objRef, &o));
    SettingsData *tabs[] = { cfgGeneral, cfgTest, cfgStyle, cfgProject };
    static const char *kinds[] = { "general", "testmodel", "styledocument", "project" };
    for (int i = 0; i < 4; i++)
        if (tabs[i] && tabs[i]->settings)
            put_setting(kinds[i], o->id, tabs[i]->settings);
    save_store();
    return NULL;
}

ApiError *GetTextblockFolderConfig(void *session, ObjectRef *folderOrProject, void **textblockFolderConfig)
{
    GUARD;
    return config_of(session, folderOrProject, "textblockfolder", 1, textblockFolderConfig);
}

ApiError *SetTextblockFolderConfig(void *session, ObjectRef *folderOrProject, SettingsData *textblockFolderConfig)
{
    GUARD;
    SESSION(s);
    (void)s;
    Obj *o;
    TRY(get_obj(folderOrProject, &o));
    if (!is_folder_class(o->cls))
        return fail(E_Invalid, "REP0180", "'%s' is not a folder", o->name);
    put_setting("textblockfolder", o->id, textblockFolderConfig ? textblockFolderConfig->settings : NULL);
    save_store();
    return NULL;
}

ApiError *SetInstanceConfig(SettingsData *config)
{
    GUARD;
    TRY(need_init());
    put_setting("instance", 0, config ? config->settings : NULL);
    save_store();
    return NULL;
}

static void put_json(FILE *f, const char *s)
{
    fputc('"', f);
    for (; *s; s++)
        if (*s == '"' || *s == '\\')
            fprintf(f, "\\%c", *s);
        else if ((unsigned char)*s < 0x20)
            fprintf(f, "\\u%04x", *s);
        else
            fputc(*s, f);
    fputc('"', f);
}

/* The bill-of-materials configuration: the organization, the formats and languages documents are made in, and the instance settings. */
ApiError *BomConfigJson(void *session, char16 **config)
{
    GUARD;
    SESSION(s);
    (void)s;
    const char *instance = get_setting("instance", 0);
    char *text;
    size_t size;
    FILE *f = open_memstream(&text, &size);
    fputs("{\"organization\":", f);
    put_json(f, organization);
    fputs(",\"documentTypes\":", f);
    put_json(f, document_types);
    fputs(",\"modelLanguages\":", f);
    put_json(f, model_languages);
    fputs(",\"instance\":", f);
    put_json(f, instance ? instance : "");
    fputs("}", f);
    fclose(f);
    *config = to_bstr(text);
    free(text);
    return NULL;
}

/* Running server jobs is the composition engine's work: the job is logged and answered with what it was sent. */
ApiError *ExecuteServerJob(void *session, ServerParameters *parameters, char16 **job2Ptr)
{
    GUARD;
    SESSION(s);
    *job2Ptr = NULL;
    char *job = to_utf8(parameters ? parameters->job : NULL), *given = to_utf8(parameters ? parameters->parameters : NULL);
    ApiError *e = is_empty(job) ? fail(E_Invalid, "REP0190", "A server job needs a name") : NULL;
    if (!e) {
        char *text = format("Job '%s' ran for %s with parameters '%s'", job, user_of(s), given);
        log_line(text);
        *job2Ptr = to_utf16(text);
        free(text);
    }
    free(job);
    free(given);
    return e;
}

/* ------------------------------------------------------------------------------------------ */
/* Databackbones: synchronising, schemas and test data.                                        */

static ApiError *get_databackbone(ObjectRef *ref, Obj **out)
{
    TRY(get_obj(ref, out));
    return (*out)->cls == C_Databackbone ? NULL : fail(E_NotFound, "REP0110", "Object %u is not a databackbone", ref->objectId);
}

static Obj *project_databackbone(uint32_t project)
{
    for (size_t i = 0; i < objs_n; i++)
        if (objs[i]->cls == C_Databackbone && objs[i]->project == project && !objs[i]->deleted)
            return objs[i];
    return NULL;
}

/* Takes over the newest content of the other project's databackbone as a new revision. */
ApiError *SyncDatabackbone(void *session, ObjectRef *dbbRef, SyncProject *syncPrj)
{
    GUARD;
    SESSION(s);
    Obj *dbb, *other;
    TRY(get_databackbone(dbbRef, &dbb));
    TRY(get_project(&syncPrj->project, &other));
    Obj *from = project_databackbone(other->id);
    Rev *lock = locked_rev(dbb->id);
    if (!from)
        return fail(E_NotFound, "REP0110", "Project '%s' has no databackbone", other->name);
    if (lock)
        return fail(E_Invalid, "REP0063", "Revision %u of '%s' is being edited by %s", lock->number, dbb->name, user_name(lock->lockUser));
    Rev *tip = tip_rev(from->id), *r = add_rev(dbb, s->user);
    if (tip)
        copy_content(tip->id, r->id);
    free(r->description);
    r->description = format("Synchronised with project '%s'", other->name);
    save_store();
    return NULL;
}

static void put16(FILE *f, unsigned v)
{
    fputc(v & 0xFF, f);
    fputc((v >> 8) & 0xFF, f);
}

static void put32(FILE *f, uint32_t v)
{
    put16(f, v & 0xFFFF);
    put16(f, v >> 16);
}

/* One file in a zip archive, stored without compression. */
static void zip_one(FILE *f, const char *name, const char *data, size_t size)
{
    uint32_t crc = 0xFFFFFFFF;
    for (size_t i = 0; i < size; i++) {
        crc ^= (unsigned char)data[i];
        for (int k = 0; k < 8; k++)
            crc = crc & 1 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
    }
    crc = ~crc;
    size_t n = strlen(name);
    for (int central = 0; central < 2; central++) {
        put32(f, central ? 0x02014b50 : 0x04034b50);
        if (central)
            put16(f, 20);
        put16(f, 20); put16(f, 0); put16(f, 0); put16(f, 0); put16(f, 0x21);
        put32(f, crc); put32(f, (uint32_t)size); put32(f, (uint32_t)size);
        put16(f, (unsigned)n); put16(f, 0);
        if (central) {
            put16(f, 0); put16(f, 0); put16(f, 0); put32(f, 0); put32(f, 0);
        }
        fputs(name, f);
        if (!central)
            fwrite(data, 1, size, f);
    }
    put32(f, 0x06054b50); put16(f, 0); put16(f, 0); put16(f, 1); put16(f, 1);
    put32(f, (uint32_t)(46 + n)); put32(f, (uint32_t)(30 + n + size)); put16(f, 0);
}

/* The type of a member of a databackbone structure: a fieldset's name, a record's structure name or NULL for a string. */
static char *member_type(const char *backbone, const char *member)
{
    char *type = attr_of(member, "type"), *result = NULL;
    if (type && strcmp(type, "FIELDSET") == 0)
        result = attr_of(member, "fieldset-type");
    else if (type && strcmp(type, "RECORD") == 0) {
        char *id = attr_of(member, "record-id");
        for (const char *p = next_tag(backbone, "structure"); p && id && !result; p = next_tag(p + 1, "structure")) {
            char *sid = attr_of(p, "id");
            if (sid && strcmp(sid, id) == 0)
                result = attr_of(p, "name");
            free(sid);
        }
        free(id);
    }
    free(type);
    return result;
}

/*
 * A name of the schema as an XML name, in the form of .NET's XmlConvert.EncodeLocalName: every
 * character but an ASCII letter (a digit, '-' or '.' after the first), or '_' not before 'x', is
 * written _xHHHH_ (_xHHHHHHHH_ beyond 0xFFFF), so every name makes a valid schema and
 * XmlConvert.DecodeName gives it back. Without a name, the schema's own type is written.
 */
static void put_name(FILE *f, const char *name, const char *otherwise)
{
    if (!name)
        fputs(otherwise, f);
    for (const unsigned char *p = (const unsigned char *)name; p && *p; ) {
        if (isalpha(*p) || (p > (const unsigned char *)name && (isdigit(*p) || *p == '-' || *p == '.')) || (*p == '_' && p[1] != 'x')) {
            fputc(*p++, f);
            continue;
        }
        int more = *p >= 0xF0 ? 3 : *p >= 0xE0 ? 2 : *p >= 0xC0 ? 1 : 0;
        uint32_t c = *p++ & (more ? 0x3F >> more : 0xFF);
        for (; more && (*p & 0xC0) == 0x80; more--)
            c = c << 6 | (*p++ & 0x3F);
        fprintf(f, c > 0xFFFF ? "_x%08X_" : "_x%04X_", c);
    }
}

/*
 * The schema of a databackbone written as 007 DbbToXsd reads it (structures whose members are
 * fieldsets, records or arrays), with a type for each fieldset of the project.
 */
static void write_xsd(FILE *f, const char *backbone, const Obj *dbb)
{
    fputs("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
          "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" elementFormDefault=\"qualified\">\n", f);
    const char *root = next_tag(backbone, "root-node");
    char *rootId = root ? attr_of(root, "structure-id") : NULL, *rootName = NULL;
    for (const char *p = next_tag(backbone, "structure"); p; ) {
        const char *next = next_tag(p + 1, "structure");
        char *name = attr_of(p, "name"), *id = attr_of(p, "id");
        if (rootId && id && strcmp(rootId, id) == 0 && name)
            rootName = xstrdup(name);
        fputs("  <xs:complexType name=\"", f);
        put_name(f, name, "");
        fputs("\">\n    <xs:sequence>\n", f);
        for (const char *m = next_tag(p + 1, "member"); m && (!next || m < next); m = next_tag(m + 1, "member")) {
            char *mname = attr_of(m, "name"), *kind = attr_of(m, "type");
            const char *element = kind && strcmp(kind, "ARRAY") == 0 ? next_tag(m, "element") : NULL;
            char *type = member_type(backbone, element ? element : m);
            fputs("      <xs:element name=\"", f);
            put_name(f, mname, "");
            fputs("\" type=\"", f);
            put_name(f, type, "xs:string");
            fprintf(f, "\" minOccurs=\"0\"%s/>\n", element ? " maxOccurs=\"unbounded\"" : "");
            free(type);
            free(kind);
            free(mname);
        }
        fputs("    </xs:sequence>\n  </xs:complexType>\n", f);
        free(name);
        free(id);
        p = next;
    }
    fputs("  <xs:element name=\"", f);
    put_name(f, rootName ? rootName : dbb->name, "");
    fputs("\" type=\"", f);
    put_name(f, rootName, "xs:anyType");
    fputs("\"/>\n", f);
    for (size_t i = 0; i < objs_n; i++) {
        char **fields;
        if (objs[i]->cls != C_Fieldset || objs[i]->deleted || objs[i]->project != dbb->project)
            continue;
        size_t nf = fieldset_fields(objs[i], &fields);
        fputs("  <xs:complexType name=\"", f);
        put_name(f, objs[i]->name, "");
        fputs("\">\n    <xs:sequence>\n", f);
        for (size_t j = 0; j < nf; j++) {
            fputs("      <xs:element name=\"", f);
            put_name(f, fields[j], "");
            fputs("\" type=\"xs:string\" minOccurs=\"0\"/>\n", f);
        }
        fputs("    </xs:sequence>\n  </xs:complexType>\n", f);
        free_strings(fields, nf);
    }
    fputs("</xs:schema>\n", f);
    free(rootId);
    free(rootName);
}

/* The schema of the project's databackbone at the level (a status; none for the newest), zipped as <project>.xsd. */
ApiError *ProjectDatabackboneGetXsd(void *session, const char16 *projectName, const char16 *level, void **xsdzip)
{
    GUARD;
    SESSION(s);
    *xsdzip = NULL;
    ObjectRef ref;
    TRY(resolve_path(projectName, NULL, &ref));
    Obj *p = find_obj(ref.objectId), *dbb = project_databackbone(p->id);
    Rev *r;
    if (!dbb)
        return fail(E_NotFound, "REP0110", "Project '%s' has no databackbone", p->name);
    char *st = to_utf8(level);
    ApiError *e = view_revision(s, dbb, st, 1, &r);
    free(st);
    if (e)
        return e;
    char *backbone = rev_text(r->id), *xsd, *zip, *name = format("%s.xsd", p->name);
    size_t xsdSize, zipSize;
    FILE *f = open_memstream(&xsd, &xsdSize);
    write_xsd(f, backbone, dbb);
    fclose(f);
    f = open_memstream(&zip, &zipSize);
    zip_one(f, name, xsd, xsdSize);
    fclose(f);
    *xsdzip = buffer_out(zip, zipSize);
    free(zip);
    free(xsd);
    free(name);
    free(backbone);
    return NULL;
}

/*
 * Keeps test data with a databackbone revision, as a new test data object whose parent is the
 * revision. genId, when given, is the generation of the revision the data was made for.
 */
ApiError *DatabackboneRevisionSetTestdata(void *session, ObjectRef *dbbRef, int32_t genId, DataBuffer *testdataContent, void **testData)
{
    GUARD;
    SESSION(s);
    *testData = NULL;
    Rev *r;
    TRY(get_rev(dbbRef, &r));
    Obj *dbb = find_obj(r->obj);
    if (!dbb || dbb->cls != C_Databackbone)
        return fail(E_NotFound, "REP0022", "Revision %u is not a databackbone revision", dbbRef->objectId);
    if (genId && (uint32_t)genId != r->gen)
        return fail(E_Invalid, "REP0091", "The test data was made for generation %d of revision %u, it is now at %u", genId, r->number, r->gen);
    size_t n = 1;
    for (size_t i = 0; i < objs_n; i++)
        n += objs[i]->cls == C_Testdata && objs[i]->parent == r->id;
    char *name = format("Testdata %zu", n);
    Obj *t = add_obj(C_Testdata, dbb, name, "");
    free(name);
    t->parent = r->id;
    Rev *content = add_rev(t, s->user);
    write_content(content->id, testdataContent ? testdataContent->data : NULL, testdataContent ? testdataContent->size : 0);
    save_store();
    *testData = obj_data(t, "");
    return NULL;
}
