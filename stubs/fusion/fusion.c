/*
 * Stand-in for fusion.dll, the .NET Framework's GAC API on Windows, which Mono on Linux lacks.
 * Built into libfusion.so, which Mono loads for DllImport("fusion.dll") from beside OraProvCfg.exe.
 * It exports only what ODPReg (src/ODP.NET_Managed_ODAC/src/Configuration/OraProvCfg/ODPReg.cs) imports
 * and hands out its COM objects as vtables in the order in which ODPReg declares the interfaces;
 * the slots that ODPReg never calls return E_NOTIMPL.
 * It works on Mono's own GAC: <prefix>/lib/mono/gac/<Name>/<Version>_<Culture>_<PublicKeyToken>/<Name>.dll,
 * prefix being the first entry of MONO_GAC_PREFIX, else Mono's own root. An assembly file's identity
 * comes from Mono's embedding API, whose symbols the running mono process provides.
 */
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/image.h>

typedef int32_t HRESULT;
typedef uint16_t WCHAR;

#define S_OK 0
#define S_FALSE 1
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_FAIL ((HRESULT)0x80004005)
#define E_FILE_NOT_FOUND ((HRESULT)0x80070002)
#define E_BAD_IMAGE_FORMAT ((HRESULT)0x8007000B)
#define E_NOT_SUFFICIENT_BUFFER ((HRESULT)0x8007007A)
#define FUSION_E_PRIVATE_ASM_DISALLOWED ((HRESULT)0x80131044)
#define IASSEMBLYCACHE_UNINSTALL_DISPOSITION_UNINSTALLED 1
#define IASSEMBLYCACHE_UNINSTALL_DISPOSITION_ALREADY_UNINSTALLED 3

typedef struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } GUID;

static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IAssemblyCache = {0xE707DCDE, 0xD1CD, 0x11D2, {0xBA, 0xB9, 0x00, 0xC0, 0x4F, 0x8E, 0xCE, 0xAE}};
static const GUID IID_IAssemblyEnum = {0x21B8916C, 0xF28E, 0x11D2, {0xA4, 0x73, 0x00, 0xC0, 0x4F, 0x8E, 0xF4, 0x48}};
static const GUID IID_IAssemblyName = {0xCD193BC0, 0xB4BC, 0x11D2, {0x98, 0x33, 0x00, 0xC0, 0x4F, 0xC3, 0x1D, 0x2E}};

/* One shape for every object: the cache holds no names, a name object one, an enumerator those it lists */
typedef struct {
    void **vtbl;
    const GUID *iid;
    int refs;
    char **names;
    int count, next;
} Object;

/* An assembly identity; an empty field matches anything */
typedef struct { char name[256], version[64], culture[64], token[64]; } Ident;

static Object *new_object(void **vtbl, const GUID *iid, char **names, int count)
{
    Object *obj = calloc(1, sizeof(Object));
    obj->vtbl = vtbl;
    obj->iid = iid;
    obj->refs = 1;
    obj->names = names;
    obj->count = count;
    return obj;
}

static HRESULT QueryInterface(Object *self, const GUID *iid, void **out)
{
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, self->iid, sizeof(GUID))) {
        *out = NULL;
        return E_NOINTERFACE;
    }
    self->refs++;
    *out = self;
    return S_OK;
}

static uint32_t AddRef(Object *self)
{
    return ++self->refs;
}

static uint32_t Release(Object *self)
{
    int refs = --self->refs;
    if (refs == 0) {
        for (int i = 0; i < self->count; i++)
            free(self->names[i]);
        free(self->names);
        free(self);
    }
    return refs;
}

static char *utf16_to_utf8(const WCHAR *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = c;
        } else if (c < 0x800) {
            *p++ = 0xC0 | c >> 6;
            *p++ = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            *p++ = 0xE0 | c >> 12;
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        } else {
            *p++ = 0xF0 | c >> 18;
            *p++ = 0x80 | (c >> 12 & 0x3F);
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
    }
    *p = 0;
    return out;
}

/* Writes s as UTF-16 into out (NULL: only counts); returns the length in WCHARs with the terminating 0 */
static uint32_t utf8_to_utf16(const char *s, WCHAR *out)
{
    uint32_t n = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more ? 0x3F >> more : 0x7F;
        while (more-- && *p)
            c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000) {
            if (out) {
                out[n] = 0xD800 + ((c - 0x10000) >> 10);
                out[n + 1] = 0xDC00 + ((c - 0x10000) & 0x3FF);
            }
            n += 2;
        } else {
            if (out)
                out[n] = c;
            n++;
        }
    }
    if (out)
        out[n] = 0;
    return n + 1;
}

static void copy_field(char *dst, size_t size, const char *src, size_t len)
{
    while (len && isspace((unsigned char)*src)) {
        src++;
        len--;
    }
    while (len && isspace((unsigned char)src[len - 1]))
        len--;
    if (len >= size)
        len = size - 1;
    memcpy(dst, src, len);
    dst[len] = 0;
}

/* Parses a full or partial display name: "Name, Version=..., Culture=..., PublicKeyToken=..." */
static void parse_display_name(const char *display, Ident *id)
{
    memset(id, 0, sizeof(Ident));
    const char *part = display;
    for (int first = 1; part; first = 0) {
        const char *end = strchr(part, ',');
        size_t len = end ? (size_t)(end - part) : strlen(part);
        const char *eq = memchr(part, '=', len);
        if (first) {
            copy_field(id->name, sizeof id->name, part, len);
        } else if (eq) {
            char key[32];
            copy_field(key, sizeof key, part, eq - part);
            char *field = !strcasecmp(key, "Version") ? id->version
                        : !strcasecmp(key, "Culture") ? id->culture
                        : !strcasecmp(key, "PublicKeyToken") ? id->token : NULL;
            if (field)
                copy_field(field, 64, eq + 1, len - (eq + 1 - part));
        }
        part = end ? end + 1 : NULL;
    }
    /* the GAC writes the neutral culture as nothing */
    if (!strcasecmp(id->culture, "neutral"))
        strcpy(id->culture, "");
}

static void gac_root(char *out, size_t size)
{
    const char *prefix = getenv("MONO_GAC_PREFIX");
    if (prefix && *prefix) {
        size_t len = strcspn(prefix, ":");
        snprintf(out, size, "%.*s/lib/mono/gac", (int)len, prefix);
    } else {
        snprintf(out, size, "%s/mono/gac", mono_assembly_getrootdir());
    }
}

/* Calls found(name folder, version folder, identity, data) for each GAC entry that matches want */
static void scan_gac(const Ident *want, void (*found)(const char *, const char *, const Ident *, void *), void *data)
{
    char root[4096], dir[8192];
    gac_root(root, sizeof root);
    DIR *names = opendir(root);
    if (!names)
        return;
    struct dirent *n;
    while ((n = readdir(names))) {
        if (n->d_name[0] == '.' || strcasecmp(n->d_name, want->name))
            continue;
        snprintf(dir, sizeof dir, "%s/%s", root, n->d_name);
        DIR *versions = opendir(dir);
        if (!versions)
            continue;
        struct dirent *v;
        while ((v = readdir(versions))) {
            char *first = strchr(v->d_name, '_'), *second = first ? strchr(first + 1, '_') : NULL;
            if (v->d_name[0] == '.' || !second)
                continue;
            Ident have;
            memset(&have, 0, sizeof have);
            copy_field(have.name, sizeof have.name, n->d_name, strlen(n->d_name));
            copy_field(have.version, sizeof have.version, v->d_name, first - v->d_name);
            copy_field(have.culture, sizeof have.culture, first + 1, second - first - 1);
            copy_field(have.token, sizeof have.token, second + 1, strlen(second + 1));
            if ((!*want->version || !strcmp(want->version, have.version))
                && (!*want->culture || !strcasecmp(want->culture, have.culture))
                && (!*want->token || !strcasecmp(want->token, have.token)))
                found(dir, v->d_name, &have, data);
        }
        closedir(versions);
    }
    closedir(names);
}

static HRESULT NotImplemented(void)
{
    return E_NOTIMPL;
}

/* IAssemblyName */

static HRESULT GetDisplayName(Object *self, WCHAR *buffer, uint32_t *length, uint32_t flags)
{
    uint32_t needed = utf8_to_utf16(self->names[0], NULL);
    if (!buffer || *length < needed) {
        *length = needed;
        return E_NOT_SUFFICIENT_BUFFER;
    }
    *length = utf8_to_utf16(self->names[0], buffer);
    return S_OK;
}

static void *name_vtbl[] = {QueryInterface, AddRef, Release,
                            NotImplemented /* SetProperty */, NotImplemented /* GetProperty */,
                            NotImplemented /* Finalize */, GetDisplayName};

static Object *new_name(const char *display)
{
    char **names = malloc(sizeof(char *));
    names[0] = strdup(display);
    return new_object(name_vtbl, &IID_IAssemblyName, names, 1);
}

HRESULT CreateAssemblyNameObject(Object **out, const WCHAR *display, uint32_t flags, void *reserved)
{
    char *utf8 = utf16_to_utf8(display);
    *out = new_name(utf8);
    free(utf8);
    return S_OK;
}

/* IAssemblyEnum */

static HRESULT GetNextAssembly(Object *self, void *reserved, Object **out, uint32_t flags)
{
    if (self->next >= self->count) {
        *out = NULL;
        return S_FALSE;
    }
    *out = new_name(self->names[self->next++]);
    return S_OK;
}

static void *enum_vtbl[] = {QueryInterface, AddRef, Release, GetNextAssembly};

static void list_entry(const char *dir, const char *version, const Ident *id, void *data)
{
    Object *self = data;
    char display[1024];
    snprintf(display, sizeof display, "%s, Version=%s, Culture=%s, PublicKeyToken=%s",
             id->name, id->version, *id->culture ? id->culture : "neutral", id->token);
    self->names = realloc(self->names, (self->count + 1) * sizeof(char *));
    self->names[self->count++] = strdup(display);
}

HRESULT CreateAssemblyEnum(Object **out, void *reserved, Object *name, uint32_t flags, void *reserved2)
{
    Ident want;
    parse_display_name(name->names[0], &want);
    *out = new_object(enum_vtbl, &IID_IAssemblyEnum, NULL, 0);
    scan_gac(&want, list_entry, *out);
    return S_OK;
}

/* IAssemblyCache */

static void remove_entry(const char *dir, const char *version, const Ident *id, void *data)
{
    char path[8192];
    snprintf(path, sizeof path, "%s/%s", dir, version);
    DIR *files = opendir(path);
    if (files) {
        struct dirent *f;
        while ((f = readdir(files))) {
            char file[12288];
            snprintf(file, sizeof file, "%s/%s", path, f->d_name);
            if (strcmp(f->d_name, ".") && strcmp(f->d_name, ".."))
                unlink(file);
        }
        closedir(files);
    }
    if (rmdir(path) == 0)
        ++*(int *)data;
    rmdir(dir);
}

static HRESULT UninstallAssembly(Object *self, uint32_t flags, const WCHAR *display, void *ref, uint32_t *disposition)
{
    Ident want;
    char *utf8 = utf16_to_utf8(display);
    parse_display_name(utf8, &want);
    free(utf8);

    int removed = 0;
    scan_gac(&want, remove_entry, &removed);
    if (disposition)
        *disposition = removed ? IASSEMBLYCACHE_UNINSTALL_DISPOSITION_UNINSTALLED
                               : IASSEMBLYCACHE_UNINSTALL_DISPOSITION_ALREADY_UNINSTALLED;
    return removed ? S_OK : S_FALSE;
}

static int make_dirs(char *path)
{
    for (char *p = path + 1; *p; p++) {
        if (*p == '/') {
            *p = 0;
            int failed = mkdir(path, 0755) && errno != EEXIST;
            *p = '/';
            if (failed)
                return -1;
        }
    }
    return mkdir(path, 0755) && errno != EEXIST ? -1 : 0;
}

static int copy_file(const char *from, const char *to)
{
    FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
    char buffer[65536];
    size_t n;
    int failed = !out;
    while (out && (n = fread(buffer, 1, sizeof buffer, in)) > 0)
        failed |= fwrite(buffer, 1, n, out) != n;
    if (in)
        fclose(in);
    if (out)
        failed |= fclose(out) != 0;
    return failed ? -1 : 0;
}

static HRESULT InstallAssembly(Object *self, uint32_t flags, const WCHAR *file, void *ref)
{
    char *path = utf16_to_utf8(file);
    if (access(path, R_OK)) {
        free(path);
        return E_FILE_NOT_FOUND;
    }
    MonoImageOpenStatus status;
    MonoImage *image = mono_image_open(path, &status);
    MonoAssembly *assembly = image ? mono_assembly_load_from_full(image, path, &status, 1) : NULL;
    if (!assembly) {
        free(path);
        return E_BAD_IMAGE_FORMAT;
    }

    MonoAssemblyName *name = mono_assembly_get_name(assembly);
    const char *token = (const char *)mono_assembly_name_get_pubkeytoken(name);
    const char *culture = mono_assembly_name_get_culture(name);
    if (!token || !*token || !strcmp(token, "null")) {
        free(path);
        return FUSION_E_PRIVATE_ASM_DISALLOWED;
    }
    uint16_t minor, build, revision, major = mono_assembly_name_get_version(name, &minor, &build, &revision);

    char root[4096], dir[8192], target[12288];
    gac_root(root, sizeof root);
    snprintf(dir, sizeof dir, "%s/%s/%u.%u.%u.%u_%s_%s", root, mono_assembly_name_get_name(name),
             major, minor, build, revision, culture && strcasecmp(culture, "neutral") ? culture : "", token);
    snprintf(target, sizeof target, "%s/%s.dll", dir, mono_assembly_name_get_name(name));
    HRESULT hr = make_dirs(dir) || copy_file(path, target) ? E_FAIL : S_OK;
    free(path);
    return hr;
}

static void *cache_vtbl[] = {QueryInterface, AddRef, Release, UninstallAssembly,
                             NotImplemented /* QueryAssemblyInfo */, NotImplemented /* CreateAssemblyCacheItem */,
                             NotImplemented /* CreateAssemblyScavenger */, InstallAssembly};

HRESULT CreateAssemblyCache(Object **out, uint32_t reserved)
{
    *out = new_object(cache_vtbl, &IID_IAssemblyCache, NULL, 0);
    return S_OK;
}
