/*
 * Stand-in for itpmdkapi.dll, the native repository engine behind the repository REST service
 * (parts 034/035). The engine itself cannot be had; this library keeps a small repository of its
 * own on disk and serves the entry points the service calls, with the data layouts that
 * Dorvivio.ALMELIX.Repository/src/NativeTypes.cs declares on the managed side.
 *
 * Conventions of every entry point:
 *  - the return value is NULL on success, else an ApiError freed with ITPMDKAPI_FreeMsg;
 *  - strings are UTF-16 (char16), NUL-terminated; booleans are 4-byte BOOL32;
 *  - data handed out through "out void **" is one block freed with ITPMDKAPI_FreeData;
 *  - BSTR results are allocated the way Mono frees them (length prefix, malloc).
 */
#ifndef ITPMDKAPI_H
#define ITPMDKAPI_H

#include <stdint.h>

typedef uint16_t char16;
typedef int32_t BOOL32;

/* Class ids, as 034's ClassIds enum numbers them. */
enum {
    C_Unknown = 0, C_Stamp = 1, C_Folder = 2, C_Model = 3, C_ModelRevision = 4, C_Pagestyle = 5,
    C_PagestyleRevision = 6, C_MastertemplatecodeFolder = 7, C_IncludesFolder = 8, C_DIDFolder = 9,
    C_Brandfolder = 10, C_StyleFolder = 11, C_DocumentationFolder = 12, C_Textblock = 13,
    C_TextblockFolder = 14, C_TextblockRevision = 15, C_Contentwizard = 16, C_ContentwizardFolder = 17,
    C_ContentwizardRevision = 18, C_Fieldset = 19, C_FieldsetFolder = 20, C_FieldsetRevision = 21,
    C_View = 22, C_ViewFolder = 23, C_ViewRevision = 24, C_Databackbone = 25,
    C_DatabackboneRevision = 26, C_Form = 27, C_FormFolder = 28, C_FormRevision = 29, C_User = 30,
    C_Role = 31, C_Documenttemplate = 32, C_DocumenttemplateRevision = 33, C_Letterbook = 34,
    C_LetterbookRevision = 35, C_Envelope = 36, C_EnvelopeRevision = 37, C_Documenttype = 38,
    C_DocumenttypeRevision = 39, C_Corporatebrand = 40, C_CorporatebrandRevision = 41,
    C_Outputchannel = 42, C_OutputchannelRevision = 43, C_Culture = 44, C_CultureRevision = 45,
    C_Metadata = 46, C_MetadataRevision = 47, C_Testdata = 48, C_Quickdocument = 49,
    C_QuickdocumentRevision = 50, C_Staticdocument = 51, C_StaticdocumentRevision = 52,
    C_Library = 53, C_LibraryRevision = 54, C_Resource = 55, C_ResourceRevision = 56,
    C_UserMessage = 57, C_Changeset = 58, C_VirtualFolder = 59, C_Repository = 60,
    C_VersionedObject = 61
};

/* Kinds of ApiError, mapped to categories by 034's Native.HandleError. */
enum { E_Failure = 0, E_NotFound = 1, E_Forbidden = 2, E_Invalid = 3, E_Unauthorized = 4,
       E_SemanticallyInvalid = 5, E_Argument = 6 };

typedef struct { uint32_t classId; uint32_t objectId; } ObjectRef;

typedef struct { int32_t kind; char16 *id; char16 *text; } ApiError;

typedef struct { uint32_t size; uint8_t *data; } DataBuffer;

typedef struct {
    ObjectRef ref, parent, project;
    char16 *name, *description, *path, *projectName, *subtype, *lockedBy, *warning, *createDate, *modifyDate;
    BOOL32 deleted;
    uint32_t revisionCount;
} ObjectData;

typedef struct {
    ObjectRef ref, object;
    uint32_t number, generationId;
    char16 *name, *status, *description, *reason, *modifiedBy, *modifyDate, *lockedBy;
    BOOL32 deleted;
} RevisionData;

typedef struct { ObjectRef revision; uint32_t generationId; BOOL32 readOnly; DataBuffer content; } ContentData;

typedef struct { uint32_t id; char16 *name; char16 *description; } NamedData;

typedef struct {
    ObjectRef project, databackbone, textblockFolder, viewFolder, formFolder, fieldsetFolder,
              contentwizardFolder, mastertemplatecodeFolder, brandfolder;
} ProjectFoldersData;

typedef struct { uint32_t id; char16 *name, *fullName, *email, *password, *language, *roles; } UserData;

typedef struct { uint32_t id; char16 *name; char16 *description; } RoleData;

typedef struct { char16 *modelLanguages; char16 *documentTypes; } RepositorySettings;

typedef struct { ObjectRef ref; char16 *text, *date; BOOL32 read; } UserMessageData;

typedef struct {
    ObjectRef ref, project;
    char16 *name, *description, *status;
    BOOL32 active, deleted;
} ChangesetData;

typedef struct {
    ObjectRef fieldset;
    char16 *fieldsetName, *fieldsetDescription, *projectName;
    uint32_t fieldId;
    char16 *fieldName, *fieldDescription;
} FieldData;

typedef struct { uint32_t userId; ObjectRef object; uint32_t roleId; } AuthorizationData;

/* A configuration tab, a textblock folder's settings or the instance configuration. */
typedef struct { char16 *settings; } SettingsData;

typedef struct { char16 *parameters, *language; ObjectRef testdata; } TestParameters;

typedef struct { ObjectRef masterTemplateCode; char16 *description, *parameters; } DocumenttemplateRevisionData;

typedef struct { char16 *job, *parameters; } ServerParameters;

typedef struct { ObjectRef project; } SyncProject;

#endif
