/*
 * Represents a repository object reference as a pair of unsigned 32-bit numbers, a class id and an
 * object id, where zero in either slot marks it as unset. ObjectRef parses names and text such as
 * "model/12" into that pair, using ClassIdFromName to turn lowercase class names, synonyms or
 * plain numbers into a ClassIds value. ObjectRefClass wraps one ObjectRef for data-contract
 * serialization. It exposes the reference both as raw ClassId/ObjectId numbers and as one string
 * member per class, and only the members matching the stored class return a value. Parse failures
 * surface as DataException from ObjectRef, so constructors and setters that take text can throw.
 */
using System;
using System.Globalization;
using System.Xml.XPath;
using System.Runtime.Serialization;

namespace Dorvivio.ALMELIX.Repository
{
    #region ObjectRef
    /// <summary>
    /// A value type, so assigning or returning an ObjectRef copies both ids. The default value has
    /// both ids zero, which Empty() reports as unset.
    /// </summary>
    internal struct ObjectRef
    {
        /// <summary>
        /// Both fields are plain 32-bit unsigned numbers. Zero means not set, which is what Empty()
        /// and Filled() test.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
        private UInt32 classId;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
        private UInt32 objectId;

        /// <summary>
        /// The class is already resolved, so only the object id text is validated. Null or empty
        /// objId gives objectId 0, and "42" gives 42. Text such as "abc", "-1" or "4294967296"
        /// fails the parse and throws DataException.
        /// </summary>
        internal ObjectRef(ClassIds classId, String objId)
        {
            //
            // Store as either numeric or invariant (without codepage translation)
            //
            this.classId = (uint) classId;

            if (String.IsNullOrEmpty(objId))
            {
                //
                // Replace (null) with 0 - this allows us to delay testing until the we really need the objectId
                //
                this.objectId = 0;
            }
            else
            {
                if (!UInt32.TryParse(objId, out objectId))
                    throw new DataException("CMA0042",
                                            "'$1' is not a valid object id",
                                            new Message[] { Message.CreateMessage(objId) });
            }
        }

        /// <summary>
        /// Resolves the class by name through Set. The name is matched case-sensitively against
        /// lowercase names, so callers must pass lowercase text or a decimal class number.
        /// </summary>
        internal ObjectRef(String classname, String objectid)
        {
            // Both fields are assigned before Set is called, because a struct constructor must
            // fully assign its fields before calling an instance method on itself.
            this.classId = 0;
            this.objectId = 0;
            Set(classname, objectid);
        }

        /// <summary>
        /// Stores the numbers as given, with no validation. Zero in either argument produces a
        /// reference that Empty() reports as unset.
        /// </summary>
        internal ObjectRef(UInt32 classId, UInt32 objId)
        {
            this.classId = classId;
            this.objectId = objId;
        }

        /// <summary>
        /// Parses a two-part text reference split at '/' or '.', so "Textblock/7" and "textblock.7"
        /// both become class Textblock with object 7. Null or empty text leaves both ids zero
        /// without an error.
        /// </summary>
        internal ObjectRef(String repr)
        {
            classId = 0;
            objectId = 0;

            if (!String.IsNullOrEmpty(repr))
            {
                //
                // Split into either numeric or string parts
                //
                Char[] separators = new Char[] { '/', '.' };
                // The text is split at every separator. So "a.b.c" or "a/b/c" gives three parts
                // and is rejected, and "model" with no separator gives one part and is rejected
                // too.
                String[] parts = repr.Split(separators);

                if (parts.GetLength(0) == 2)
                {
                    // Only the class part is lowercased, because ClassIdFromName matches lowercase
                    // names. A numeric class part, as in "12.34", falls through to its numeric
                    // branch. An empty class part, as in "/5", fails that parse and throws. An
                    // empty object part, as in "model/", leaves objectId 0.
                    String classIdPart = parts[0].ToLowerInvariant();
                    String objectIdPart = parts[1];
                    Set(classIdPart, objectIdPart);
                }
                else
                    throw new DataException("CMA0042",
                                            "'$1' is not a valid object reference",
                                            new Message[] { Message.CreateMessage(repr) });
            }
        }

        /// <summary>
        /// Formats with the invariant culture. An unset id returns "0", not null or an empty
        /// string.
        /// </summary>
        internal String ObjectId
        {
            get
            {
                return objectId.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Raw access used by ObjectRefClass for serialization, equality and hashing. The setter
        /// does no validation.
        /// </summary>
        internal UInt32 ObjectIdAsUInt
        {
            get
            {
                return objectId;
            }
            set
            {
                this.objectId = value;
            }
        }

        /// <summary>
        /// Casts without checking, so a numeric class read from text yields a ClassIds value even
        /// when no named member has that number.
        /// </summary>
        internal ClassIds ClassId
        {
            get
            {
                return (ClassIds) classId;
            }
        }

        internal UInt32 ClassIdAsUInt
        {
            get
            {
                return classId;
            }
            set
            {
                classId = value;
            }
        }

        /// <summary>
        /// Maps a lowercase class name to its ClassIds value. Several names are synonyms for one
        /// class, so the mapping cannot be reversed: "stylesheet", "includedocument" and
        /// "documentationdocument" all give Pagestyle, and "project" gives Folder. Any other text
        /// is read as a decimal class number, so "17" gives (ClassIds)17. Names in another case,
        /// such as "Model", and null fail that parse and throw DataException.
        /// </summary>
        internal static ClassIds ClassIdFromName(String classname)
        {
            switch (classname)
            {
                case "unknown": return ClassIds.Unknown;
                case "stamp": return ClassIds.Stamp;
                case "model": return ClassIds.Model;
                case "modelrevision": return ClassIds.ModelRevision;

                // The "mastertemplatecode" is just another synonym for "model".
                case "mastertemplatecode": return ClassIds.Model;

                // Four names share the Pagestyle class, and their revision names below share
                // PagestyleRevision. Once stored, a reference built from any of them cannot be
                // told apart from the others.
                case "pagestyle": return ClassIds.Pagestyle;
                case "stylesheet": return ClassIds.Pagestyle;
                case "includedocument": return ClassIds.Pagestyle;
                case "documentationdocument": return ClassIds.Pagestyle;

                // The "mastertemplatecoderevision" is just another synonym for "modelrevision".
                case "mastertemplatecoderevision": return ClassIds.ModelRevision;

                case "pagestylerevision": return ClassIds.PagestyleRevision;
                case "stylesheetrevision": return ClassIds.PagestyleRevision;
                case "includedocumentrevision": return ClassIds.PagestyleRevision;
                case "documentationdocumentrevision": return ClassIds.PagestyleRevision;

                case "folder": return ClassIds.Folder;
                // The "project" is just another synonym for ClassIds.Folder.
                case "project": return ClassIds.Folder;

                case "mastertemplatecodefolder": return ClassIds.MastertemplatecodeFolder;


                case "includefolder": return ClassIds.IncludesFolder;
                case "didfolder": return ClassIds.DIDFolder;
                case "brandfolder": return ClassIds.Brandfolder;
                case "stylefolder": return ClassIds.StyleFolder;
                case "documentationfolder": return ClassIds.DocumentationFolder;

                case "textblock": return ClassIds.Textblock;
                case "textblockfolder": return ClassIds.TextblockFolder;
                case "textblockrevision": return ClassIds.TextblockRevision;

                case "contentwizard": return ClassIds.Contentwizard;
                case "contentwizardfolder": return ClassIds.ContentwizardFolder;
                case "contentwizardrevision": return ClassIds.ContentwizardRevision;

                case "fieldset": return ClassIds.Fieldset;
                case "fieldsetfolder": return ClassIds.FieldsetFolder;
                case "fieldsetrevision": return ClassIds.FieldsetRevision;

                case "view": return ClassIds.View;
                case "viewfolder": return ClassIds.ViewFolder;
                case "viewrevision": return ClassIds.ViewRevision;

                case "databackbone": return ClassIds.Databackbone;
                case "databackbonerevision": return ClassIds.DatabackboneRevision;

                case "form": return ClassIds.Form;
                case "formfolder": return ClassIds.FormFolder;
                case "formrevision": return ClassIds.FormRevision;

                case "user": return ClassIds.User;
                case "role": return ClassIds.Role;

                case "documenttemplate": return ClassIds.Documenttemplate;
                case "documenttemplaterevision": return ClassIds.DocumenttemplateRevision;

                case "letterbook": return ClassIds.Letterbook;
                case "letterbookrevision": return ClassIds.LetterbookRevision;

                case "envelope": return ClassIds.Envelope;
                case "enveloperevision": return ClassIds.EnvelopeRevision;

                case "documenttype": return ClassIds.Documenttype;
                case "documenttyperevision": return ClassIds.DocumenttypeRevision;

                case "corporatebrand": return ClassIds.Corporatebrand;
                case "corporatebrandrevision": return ClassIds.CorporatebrandRevision;

                case "outputchannel": return ClassIds.Outputchannel;
                case "outputchannelrevision": return ClassIds.OutputchannelRevision;

                case "culture": return ClassIds.Culture;
                case "culturerevision": return ClassIds.CultureRevision;

                case "metadata": return ClassIds.Metadata;
                case "metadatarevision": return ClassIds.MetadataRevision;

                case "testdata": return ClassIds.Testdata;

                case "quickdocument": return ClassIds.Quickdocument;
                case "quickdocumentrevision": return ClassIds.QuickdocumentRevision;

                case "staticdocument": return ClassIds.Staticdocument;
                case "staticdocumentrevision": return ClassIds.StaticdocumentRevision;

                case "library": return ClassIds.Library;
                case "libraryrevision": return ClassIds.LibraryRevision;

                case "resource": return ClassIds.Resource;
                case "resourcerevision": return ClassIds.ResourceRevision;

                case "usermessage": return ClassIds.UserMessage;

                case "changeset": return ClassIds.Changeset;

                case "virtualfolder": return ClassIds.VirtualFolder;

                default:
                    UInt32 result;
                    // An unknown name that is not a number ends in the exception rather than in a
                    // default class.
                    if (!UInt32.TryParse(classname, out result))
                        throw new DataException("CMA0042",
                                                "'$1' is not a valid class name",
                                                new Message[] { Message.CreateMessage(classname) });
                    // The cast accepts any unsigned value, including 0. So "0" parses without
                    // error and yields a class id that Empty() treats as unset.
                    return (ClassIds) result;
            }
        }
        
        /// <summary>
        /// True when either id is zero. A reference with a class but no object id, as produced from
        /// null or empty object id text, therefore counts as empty.
        /// </summary>
        internal Boolean Empty()
        {
            return (classId == 0 || objectId == 0);
        }

        /// <summary>
        /// The exact logical complement of Empty(): both ids must be non-zero.
        /// </summary>
        internal Boolean Filled()
        {
            return (classId != 0 && objectId != 0);
        }

        /// <summary>
        /// Replaces both ids. The class comes from ClassIdFromName, which throws on an unknown name
        /// before anything is changed. The object id then follows the same null, empty and numeric
        /// rules as the ClassIds constructor.
        /// </summary>
        internal void Set(String classname, String objectid)
        {
            //
            // Store as either numeric or invariant (without codepage translation)
            //
            this.classId = (uint)ClassIdFromName(classname);

            if (String.IsNullOrEmpty(objectid))
            {
                //
                // Replace (null) with 0 - this allows us to delay testing until the we really need the objectId
                //
                this.objectId = 0;
            }
            else
            {
                // If the parse fails, TryParse has already set objectId to 0, and classId already
                // holds the new class when the exception leaves.
                if (!UInt32.TryParse(objectid, out objectId))
                    throw new DataException("CMA0042",
                                            "'$1' is not a valid object id",
                                            new Message[] { Message.CreateMessage(objectid) });
            }
        }
    }
    #endregion

    #region ObjectRefClass
    /// <summary>
    /// Serializable wrapper holding one ObjectRef. ClassId and ObjectId are always emitted. Each
    /// string member is emitted only when its class matches the stored one; all other string
    /// members return null and are left out because of EmitDefaultValue=false.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.dorvivio-itp.com/repository")]
    public class ObjectRefClass
    {
        /// <summary>
        /// The instance's own copy of the struct. Every setter replaces or edits this field, and
        /// its default value means an unset reference.
        /// </summary>
        private ObjectRef objectRef;

        /// <summary>
        /// Leaves both ids zero until a setter, or deserialization through the setters, fills them.
        /// </summary>
        public ObjectRefClass()
        {
        }

        /// <summary>
        /// Derives the class from the runtime type name of obj, lowercased with the invariant
        /// culture, so an object whose type is named Textblock becomes class Textblock. A type name
        /// that is neither a known class name nor a number makes ObjectRef throw DataException. obj
        /// goes through ParameterCheck.NonNull before its type or Id is read.
        /// </summary>
        public ObjectRefClass(IObjectId obj)
        {
            ParameterCheck.NonNull(obj, "obj");
            objectRef = new ObjectRef(obj.GetType().Name.ToLower(CultureInfo.InvariantCulture), obj.Id);
        }

        /// <summary>
        /// The class name is not lowercased here, so it must already be lowercase or a decimal
        /// number.
        /// </summary>
        public ObjectRefClass(String className, String objectId)
        {
            objectRef = new ObjectRef(className, objectId);
        }

        /// <summary>
        /// Because ObjectRef is a struct, the argument is copied, and later changes to the caller's
        /// value do not reach this instance.
        /// </summary>
        internal ObjectRefClass(ObjectRef objectRef)
        {
            this.objectRef = objectRef;
        }

        /// <summary>
        /// Accepts the "class/id" or "class.id" text that ObjectRef parses. Null or empty text
        /// gives an unset reference.
        /// </summary>
        internal ObjectRefClass(String repr)
        {
            objectRef = new ObjectRef(repr);
        }

        /// <summary>
        /// Joins the numeric ClassId and ObjectId with a dot: class 12 and object 34 give "12.34".
        /// The text constructor can parse this back when both numbers are non-negative.
        /// </summary>
        public String DebugRepr()
        {
            return ClassId + "." + ObjectId;
        }

        #region Attribute
        /// <summary>
        /// Each string member below follows one pattern. The getter returns the object id as text
        /// only when the stored class equals the member's class. The setter replaces the whole
        /// reference with that class and the given id, unless the value is null or empty. Invalid
        /// id text throws DataException, and when several members are set, the last non-empty one
        /// applied decides the reference.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue=false)]
        public String Brandfolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Brandfolder); }
            set { SetNewObjectRef(ClassIds.Brandfolder, value); }
        }

        /// <summary>
        /// Alias of Model: both read and write ClassIds.Model, so a model reference serializes
        /// under both names with the same id.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Mastertemplatecode
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Model); }
            set { SetNewObjectRef(ClassIds.Model, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Model
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Model); }
            set { SetNewObjectRef(ClassIds.Model, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String IncludesFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.IncludesFolder); }
            set { SetNewObjectRef(ClassIds.IncludesFolder, value); }
        }

        /// <summary>
        /// Uses the same class as IncludesFolder, so the two members always carry identical values.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue=false)]
        public String Includefolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.IncludesFolder); }
            set { SetNewObjectRef(ClassIds.IncludesFolder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String DIDFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.DIDFolder); }
            set { SetNewObjectRef(ClassIds.DIDFolder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String StyleFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.StyleFolder); }
            set { SetNewObjectRef(ClassIds.StyleFolder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String DocumentationFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.DocumentationFolder); }
            set { SetNewObjectRef(ClassIds.DocumentationFolder, value); }
        }

        /// <summary>
        /// Reads and writes ModelRevision. No member is named ModelRevision, so this is the only
        /// string member for that class.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue = false)]
        public String MastertemplatecodeRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.ModelRevision); }
            set { SetNewObjectRef(ClassIds.ModelRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String MastertemplatecodeFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.MastertemplatecodeFolder); }
            set { SetNewObjectRef(ClassIds.MastertemplatecodeFolder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Folder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Folder); }
            set { SetNewObjectRef(ClassIds.Folder, value); }
        }

        /// <summary>
        /// Alias of Folder, matching the "project" synonym in ClassIdFromName.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Project
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Folder); }
            set { SetNewObjectRef(ClassIds.Folder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Textblock
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Textblock); }
            set { SetNewObjectRef(ClassIds.Textblock, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String TextblockFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.TextblockFolder); }
            set { SetNewObjectRef(ClassIds.TextblockFolder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String TextblockRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.TextblockRevision); }
            set { SetNewObjectRef(ClassIds.TextblockRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Contentwizard
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Contentwizard); }
            set { SetNewObjectRef(ClassIds.Contentwizard, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String ContentwizardFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.ContentwizardFolder); }
            set { SetNewObjectRef(ClassIds.ContentwizardFolder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String ContentwizardRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.ContentwizardRevision); }
            set { SetNewObjectRef(ClassIds.ContentwizardRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Fieldset
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Fieldset); }
            set { SetNewObjectRef(ClassIds.Fieldset, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String FieldsetFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.FieldsetFolder); }
            set { SetNewObjectRef(ClassIds.FieldsetFolder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String FieldsetRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.FieldsetRevision); }
            set { SetNewObjectRef(ClassIds.FieldsetRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String View
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.View); }
            set { SetNewObjectRef(ClassIds.View, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String ViewFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.ViewFolder); }
            set { SetNewObjectRef(ClassIds.ViewFolder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String ViewRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.ViewRevision); }
            set { SetNewObjectRef(ClassIds.ViewRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Databackbone
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Databackbone); }
            set { SetNewObjectRef(ClassIds.Databackbone, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String DatabackboneRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.DatabackboneRevision); }
            set { SetNewObjectRef(ClassIds.DatabackboneRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Form
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Form); }
            set { SetNewObjectRef(ClassIds.Form, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String FormRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.FormRevision); }
            set { SetNewObjectRef(ClassIds.FormRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String FormFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.FormFolder); }
            set { SetNewObjectRef(ClassIds.FormFolder, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String User
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.User); }
            set { SetNewObjectRef(ClassIds.User, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Role
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Role); }
            set { SetNewObjectRef(ClassIds.Role, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Documenttemplate
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Documenttemplate); }
            set { SetNewObjectRef(ClassIds.Documenttemplate, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String DocumenttemplateRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.DocumenttemplateRevision); }
            set { SetNewObjectRef(ClassIds.DocumenttemplateRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Letterbook
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Letterbook); }
            set { SetNewObjectRef(ClassIds.Letterbook, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String LetterbookRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.LetterbookRevision); }
            set { SetNewObjectRef(ClassIds.LetterbookRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Envelope
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Envelope); }
            set { SetNewObjectRef(ClassIds.Envelope, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String EnvelopeRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.EnvelopeRevision); }
            set { SetNewObjectRef(ClassIds.EnvelopeRevision, value); }
        }

        /// <summary>
        /// Includedocument, Pagestyle, Stylesheet and Documentationdocument all use
        /// ClassIds.Pagestyle, so a reference of that class emits all four members with one id.
        /// Their Revision counterparts do the same with PagestyleRevision.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Includedocument
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Pagestyle); }
            set { SetNewObjectRef(ClassIds.Pagestyle, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String IncludedocumentRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.PagestyleRevision); }
            set { SetNewObjectRef(ClassIds.PagestyleRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Pagestyle
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Pagestyle); }
            set { SetNewObjectRef(ClassIds.Pagestyle, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String PagestyleRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.PagestyleRevision); }
            set { SetNewObjectRef(ClassIds.PagestyleRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Stylesheet
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Pagestyle); }
            set { SetNewObjectRef(ClassIds.Pagestyle, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String StylesheetRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.PagestyleRevision); }
            set { SetNewObjectRef(ClassIds.PagestyleRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Documentationdocument
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Pagestyle); }
            set { SetNewObjectRef(ClassIds.Pagestyle, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String DocumentationdocumentRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.PagestyleRevision); }
            set { SetNewObjectRef(ClassIds.PagestyleRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Documenttype
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Documenttype); }
            set { SetNewObjectRef(ClassIds.Documenttype, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String DocumenttypeRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.DocumenttypeRevision); }
            set { SetNewObjectRef(ClassIds.DocumenttypeRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Corporatebrand
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Corporatebrand); }
            set { SetNewObjectRef(ClassIds.Corporatebrand, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String CorporatebrandRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.CorporatebrandRevision); }
            set { SetNewObjectRef(ClassIds.CorporatebrandRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Outputchannel
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Outputchannel); }
            set { SetNewObjectRef(ClassIds.Outputchannel, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String OutputchannelRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.OutputchannelRevision); }
            set { SetNewObjectRef(ClassIds.OutputchannelRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Culture
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Culture); }
            set { SetNewObjectRef(ClassIds.Culture, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String CultureRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.CultureRevision); }
            set { SetNewObjectRef(ClassIds.CultureRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Metadata
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Metadata); }
            set { SetNewObjectRef(ClassIds.Metadata, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String MetadataRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.MetadataRevision); }
            set { SetNewObjectRef(ClassIds.MetadataRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Testdata
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Testdata); }
            set { SetNewObjectRef(ClassIds.Testdata, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Quickdocument
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Quickdocument); }
            set { SetNewObjectRef(ClassIds.Quickdocument, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String QuickdocumentRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.QuickdocumentRevision); }
            set { SetNewObjectRef(ClassIds.QuickdocumentRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Staticdocument
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Staticdocument); }
            set { SetNewObjectRef(ClassIds.Staticdocument, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String StaticdocumentRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.StaticdocumentRevision); }
            set { SetNewObjectRef(ClassIds.StaticdocumentRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Stamp
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Stamp); }
            set { SetNewObjectRef(ClassIds.Stamp, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Library
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Library); }
            set { SetNewObjectRef(ClassIds.Library, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String LibraryRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.LibraryRevision); }
            set { SetNewObjectRef(ClassIds.LibraryRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Resource
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Resource); }
            set { SetNewObjectRef(ClassIds.Resource, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String ResourceRevision
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.ResourceRevision); }
            set { SetNewObjectRef(ClassIds.ResourceRevision, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String UserMessage
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.UserMessage); }
            set { SetNewObjectRef(ClassIds.UserMessage, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String Changeset
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.Changeset); }
            set { SetNewObjectRef(ClassIds.Changeset, value); }
        }

        [DataMemberAttribute(EmitDefaultValue = false)]
        public String VirtualFolder
        {
            get { return GetObjectIdIfTypeMatch(ClassIds.VirtualFolder); }
            set { SetNewObjectRef(ClassIds.VirtualFolder, value); }
        }

        /// <summary>
        /// Always serialized. The stored unsigned value is cast to Int32, so in an unchecked
        /// context 4294967295 reads as -1. The setter casts back and restores the same bits, giving
        /// 4294967295 again.
        /// </summary>
        [DataMemberAttribute]
        public Int32 ClassId
        {
            get
            {
                return (Int32)objectRef.ClassIdAsUInt;
            }
            set
            {
                objectRef.ClassIdAsUInt = (UInt32)value;
            }
        }

        /// <summary>
        /// Writes only the object id part and keeps the class. The same unchecked Int32 cast as
        /// ClassId applies.
        /// </summary>
        [DataMemberAttribute]
        public Int32 ObjectId
        {
            get
            {
                return (Int32)objectRef.ObjectIdAsUInt;
            }
            set
            {
                objectRef.ObjectIdAsUInt = (UInt32)value;
            }
        }

        /// <summary>
        /// Returns a copy of the struct, so changes made to the result do not alter this instance.
        /// </summary>
        internal ObjectRef ObjectRef
        {
            get { return objectRef; }
        }
        #endregion

        #region Inherited methods
        /// <summary>
        /// Requires exactly the same runtime type, so a subclass instance never equals a base
        /// instance. It then compares both raw ids, which means two unset references are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            ObjectRefClass objRef = (ObjectRefClass)obj;
            return (objectRef.ClassIdAsUInt == objRef.objectRef.ClassIdAsUInt &&
                    objectRef.ObjectIdAsUInt == objRef.objectRef.ObjectIdAsUInt);
        }

        /// <summary>
        /// Shifts the class id left by 16 bits (its top 16 bits drop out), complements it and XORs
        /// in the object id. For example, class 3 and object 5 give ~0x30000 ^ 5 = -196614. Equal
        /// references always hash equally, because the same two fields feed Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return (~((int)objectRef.ClassIdAsUInt << 16)) ^ (int)objectRef.ObjectIdAsUInt;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Ignores null or empty text, so an absent or blank member never clears a reference set by
        /// another member. Otherwise the whole struct is replaced, discarding any previous class
        /// and id.
        /// </summary>
        private void SetNewObjectRef(ClassIds classId, String objectId)
        {
            if (!String.IsNullOrEmpty(objectId))
                objectRef = new ObjectRef(classId, objectId);
        }

        /// <summary>
        /// Returns null on a class mismatch, so the member is omitted on serialization. On a match,
        /// an unset object id still returns "0".
        /// </summary>
        private String GetObjectIdIfTypeMatch(ClassIds classId)
        {
            if (objectRef.ClassId != classId)
                return null;
            return objectRef.ObjectId;
        }
        #endregion
    }
    #endregion
}
