/*
 * Stand-in for itpmdkapi.dll, the native repository engine of the repository REST service; see
 * itpmdkapi.h. It keeps projects, folders, versioned objects with their revisions (status,
 * locks, content with generation ids), users, roles and sessions in memory, and writes them to
 * repository.txt (content to content/<revision>.bin) in the folder its configuration file names
 * after every change. Built by 035_DorvivioALMELIXRepository's project with gcc as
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
} Session;

#define DEFINE_LIST(T, name) static T **name; static size_t name##_n, name##_cap; \
    static T *name##_add(void) { if (name##_n == name##_cap) { name##_cap = name##_cap ? name##_cap * 2 : 64; \
        name = realloc(name, name##_cap * sizeof(T *)); } T *x = calloc(1, sizeof(T)); name[name##_n++] = x; return x; }

DEFINE_LIST(Obj, objs)
DEFINE_LIST(Rev, revs)
DEFINE_LIST(User, users)
DEFINE_LIST(Role, roles)
DEFINE_LIST(Session, sessions)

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

static ApiError *get_obj(ObjectRef *ref, Obj **out)
{
    Obj *o = ref ? find_obj(ref->objectId) : NULL;
    if (!o)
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

static ApiError *get_rev(ObjectRef *ref, Rev **out)
{
    Rev *r = ref ? find_rev(ref->objectId) : NULL;
    if (!r)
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
    if (!everywhere) {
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
    if (is_empty(status)) {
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
    Obj *p = NULL;
    if (!everywhere)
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
        if (!mine || (!is_empty(status) && strcmp(r->status, status) != 0))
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

static int in_scope(const Obj *o, const Obj *scope)
{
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
        if (o->deleted || is_folder_class(o->cls) || !in_scope(o, scope))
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

static ApiError *new_user(const UserData *userInfo, User **out)
{
    User *u = users_add();
    ApiError *e = apply_user(u, userInfo, 1);
    if (e) {
        users_n--;
        free(u);
        return e;
    }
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
