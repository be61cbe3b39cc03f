using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Helpers that relink a Word document to a template through Open XML and reach Word's COM
    /// interfaces through the interop assembly loaded next to the Word application type.
    /// </summary>
    public static class WordUtil
    {
        /// <summary>
        /// HRESULT text matched case-insensitively against error messages; it is a mutable static,
        /// so changing it changes every later check.
        /// </summary>
        public static string STRING_RPC_SERVER_NOT_AVAILABLE = "0x800706BA";

        public const string WordNamespace = "Microsoft.Office.Interop.Word";
        public const string ContentControlTypeName = "ContentControl";
        public const string SetPlaceholderTextMethodName = "SetPlaceholderText";

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void SetPlaceholderTextCallback(
            IntPtr adressPtr,
            [In, MarshalAs(UnmanagedType.Interface)] object BuildingBlock = null,
            [In, MarshalAs(UnmanagedType.Interface)] object Range = null,
            [In, MarshalAs(UnmanagedType.BStr)] string Text = "");

        // Check if the error message is RPCServerError (specific Word/Visio error).
        // These errors indicate 'failure' with Word/Visio - so if they were shown a message and Replace/Save feature was aborted instead.
        public static bool IsRPCServerErrorMessage(string error)
        {
            // Throws if error is null. Both sides are upper-cased, so "0x800706ba" matches as
            // well.
            return error.ToUpper().Contains(STRING_RPC_SERVER_NOT_AVAILABLE.ToUpper());
        }

        public static bool IsRPCServerErrorMessage(string error, out string errorMessage)
        {
            bool result = IsRPCServerErrorMessage(error);
            // The out message always gets a value: the RPC-specific text on a match, the general
            // communication text otherwise.
            errorMessage = result ? SR.ErrorWordRPCServerNotAvailable(error) : SR.ErrorWordCommunication(error);
            return result;
        }

        public static string SystemSpedificWordTemplateName(string systemOId)
        {
            // For example, systemOId "42" gives "PDC_42.dotm". The id is inserted as is, without
            // validation.
            return String.Format("PDC_{0}.dotm", systemOId);
        }

        /// <summary>
        /// Returns a new byte array. The input array is only read: it is copied into an expandable
        /// stream, because a stream built over a byte array cannot grow when the package is saved.
        /// </summary>
        public static byte[] UpdateTemplateRelationship(string templateFilePath, byte[] wordDocumentBlob)
        {
            using (var ms = new MemoryStream())
            {
                using (var blobMs = new MemoryStream(wordDocumentBlob))
                {
                    blobMs.WriteTo(ms);
                }

                using (WordprocessingDocument wordDoc = WordprocessingDocument.Open(ms, true))
                {
                    // Throws if the document has no extended properties part or no Template
                    // element. Only the file name is stored here; the full path goes into the
                    // relationship.
                    wordDoc.ExtendedFilePropertiesPart.Properties.Template.Text =
                        Path.GetFileName(templateFilePath);

                    // Delete the old template relationship, and establish a new one.
                    bool relationshipFound = false;
                    var attachedTemplateRelationshipId = string.Empty;

                    var mainPart = wordDoc.MainDocumentPart.DocumentSettingsPart;
                    // Only spaces are escaped before the path is built into a file URI. Other
                    // characters are passed to Uri unchanged.
                    string path = templateFilePath.Replace(" ", "%20");

                    // Count() and ElementAt() walk the collection again on every pass. This stays
                    // correct only because the loop breaks right after changing the collection.
                    for (int i = 0; i < mainPart.ExternalRelationships.Count(); i++)
                    {
                        var rel = mainPart.ExternalRelationships.ElementAt(i);
                        if (rel.RelationshipType.EndsWith("attachedTemplate", StringComparison.Ordinal))
                        {
                            // The old relationship is deleted before the new one is added, because
                            // the same id cannot be registered twice. Reusing the id keeps any
                            // existing reference to it valid.
                            mainPart.DeleteExternalRelationship(rel);
                            // Create a new relationship with the same relid as the old one.
                            mainPart.AddExternalRelationship(
                                rel.RelationshipType,
                                new Uri("file:///" + path, UriKind.Absolute), rel.Id);
                            attachedTemplateRelationshipId = rel.Id;
                            relationshipFound = true;
                            break;
                        }
                    }

                    // If no attachedTemplate relationship is found, create one.
                    if (!relationshipFound)
                    {
                        // Get the next available relationship ID
                        var id = 1;
                        attachedTemplateRelationshipId = String.Format("rId{0}", id);
                        // Probes rId1, rId2, … and stops at the first id not used by an external
                        // relationship. Ids of internal relationships are not checked here.
                        while (mainPart.ExternalRelationships.Count(rel => rel.Id.Equals(attachedTemplateRelationshipId)) > 0)
                        {
                            attachedTemplateRelationshipId = String.Format("rId{0}", ++id);
                        }

                        mainPart.AddExternalRelationship(
                            "http://schemas.openxmlformats.org/officeDocument/2006/relationships/attachedTemplate",
                            new Uri("file:///" + path, UriKind.Absolute),
                            attachedTemplateRelationshipId);
                    }

                    // Set the rel id in the settings.
                    var settings = mainPart.Settings;
                    // SingleOrDefault throws if the settings hold more than one attachedTemplate
                    // element.
                    var attachedTemplate = settings.SingleOrDefault(xmlElem => xmlElem is AttachedTemplate) as AttachedTemplate;
                    if (attachedTemplate != null)
                    {
                        attachedTemplate.Id = attachedTemplateRelationshipId;
                    }
                    // If no attachedTemplate is found, create one.
                    else
                    {
                        var linkStyles = settings.GetFirstChild<LinkStyles>();
                        attachedTemplate = new AttachedTemplate { Id = attachedTemplateRelationshipId };
                        // If LinkStyles is absent, the reference node is null and InsertBefore
                        // appends at the end of the settings.
                        settings.InsertBefore(attachedTemplate, linkStyles);
                    }
                }

                // Read only after the using block has disposed the package, because disposing is
                // what writes the changes into the stream.
                wordDocumentBlob = new Byte[ms.Length];
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(wordDocumentBlob, 0, (int)ms.Length);
            }
            return wordDocumentBlob;
        }

        /// <summary>
        ///   Sets the placeholder text (or build block) using a function pointer delegate
        ///   (Use this method if the argument of contentControl.SetPlaceholderText does not match the overloadings of the method.
        ///   For example SetPlaceholderText also accepts Range as argument
        /// </summary>
        /// <param name="contentControl">
        ///   The content control.
        /// </param>
        /// <param name="buildingBlock">
        ///   The build in block or null.
        /// </param>
        /// <param name="text">
        ///   The text.
        /// </param>
        public static void SetPlaceholderTextByFunctionPointerDelegate(
            Type typeWordApplication,
            object contentControl,
            object buildingBlock = null,
            object range = null,
            string text = "")
        {
            // Builds, for example, "Microsoft.Office.Interop.Word.ContentControl", resolved in the
            // same interop assembly as the application type.
            string contentControlTypeName =
                string.Concat(WordNamespace, Type.Delimiter, WordUtil.ContentControlTypeName);
            Type contentControlCOMType = typeWordApplication.Assembly.GetType(contentControlTypeName);

            // Get the ContentControl-Instance as ComInterface-Pointer (produces a memory leak!!!).
            // (Work around: the Marshal class will offer a work around to this:
            // ReleaseComObject would release the COMObject but not releasing all references to it.)
            IntPtr ip = Marshal.GetComInterfaceForObject(contentControl, contentControlCOMType);
            // The first pointer-sized word of a COM interface pointer is its vtable address.
            IntPtr vTable = Marshal.ReadIntPtr(ip);

            // Slots run from the start slot up to, but not including, the end slot. The first
            // dispatch-ready method is found by name, not by a fixed index.
            int nStart = Marshal.GetStartComSlot(contentControlCOMType);
            int nMethodCount = Marshal.GetEndComSlot(contentControlCOMType);
            ComMemberType comMemberType = ComMemberType.Method;

            // Iterate virtual table methods and find the SetPlaceholderText Method.
            for (int i = nStart; i < nMethodCount; i++)
            {
                if (Marshal.GetMethodInfoForComSlot(contentControlCOMType, i, ref comMemberType).Name.Equals(SetPlaceholderTextMethodName))
                {
                    // Slot i sits at byte offset i * pointer size in the vtable; for example, slot
                    // 10 on a 64-bit process is at offset 80.
                    var setPlaceholderText = Marshal.GetDelegateForFunctionPointer(
                        Marshal.ReadIntPtr(vTable, i * Marshal.SizeOf(typeof(IntPtr))),
                        typeof(SetPlaceholderTextCallback)) as WordUtil.SetPlaceholderTextCallback;

                    if (setPlaceholderText == null) break;
                    // The raw interface pointer is passed as the implicit this argument of the
                    // stdcall method.
                    setPlaceholderText(ip, buildingBlock, range, text);
                    // If no slot has the name, or the delegate cast fails, the method returns
                    // without doing anything and without reporting it.
                    return;
                }
            }
        }

        /// <summary>
        /// Gets an constant int value defined by an enum in the Word interop assembly by using reflection
        /// </summary>
        /// <param name="enumTypeName"> The enumTypeName </param>
        /// <param name="enumMemberName"> The enumMemberName </param>
        /// <returns></returns>
        public static int GetWordEnumIntValueByReflection(Type typeWordApplication, string enumTypeName, string enumMemberName)
        {
            try
            {
                // Get the FieldInfo for the enumMember
                FieldInfo enumMemberFieldInfo =
                    typeWordApplication.Assembly.GetType(string.Concat(WordNamespace, Type.Delimiter, enumTypeName))
                                       .GetField(enumMemberName);

                if (enumMemberFieldInfo == null) throw new NullReferenceException("FieldInfo is null");
                // Convert.ChangeType unboxes the enum value to int; this throws if the underlying
                // value does not fit in an int.
                return (int)Convert.ChangeType(enumMemberFieldInfo.GetValue(null), typeof(int));
            }
            catch (Exception ex)
            {
                // Any failure, including an unknown type or member, comes back as
                // InvalidComObjectException with the full dotted name and the original exception
                // as inner.
                throw new InvalidComObjectException(SR.EnumIntNotFound(string.Concat(WordNamespace, Type.Delimiter, enumTypeName, Type.Delimiter, enumMemberName)), ex);
            }
        }
    }
}
