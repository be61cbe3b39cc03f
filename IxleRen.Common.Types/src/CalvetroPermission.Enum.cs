/*
 * Lists the Studio, MWS, text-system, ODIN and BOM functions that can be granted, each as one
 * plain integer code. Members tagged CalvetroPermissionInfo with IsVisible = true carry that
 * metadata through the attribute type from IxleRen.Common.Utils. No MWS-prefixed member and no
 * text-system member carries the attribute. The codes fall into numeric blocks: 1 to 45 for
 * Studio, MWS and administration rights, 2000 to 2007 for the text system, and 3000 to 3514 for
 * ODIN and BOM.
 */
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// The enum is not marked Flags, so each code is one right and not a set of bits. An unassigned
    /// field of this type holds None (0).
    /// </summary>
    public enum CalvetroPermission
    {
        None = 0,

        #region Studio-Menü: Datei

        [CalvetroPermissionInfo(IsVisible = true)]
        ExecuteCalvetroStudio = 1, // Studio ausführen

        #endregion

        #region Studio-Menü: Extras

        [CalvetroPermissionInfo(IsVisible = true)]
        ShowNavigator = 2, // Navigator anzeigen

        /// <summary>
        /// This is its own code for the MWS navigator. Because the enum is not Flags, 3 does not
        /// mean ExecuteCalvetroStudio (1) plus ShowNavigator (2).
        /// </summary>
        MwsShowNavigator = 3, // Navigator anzeigen (MWS)

        [CalvetroPermissionInfo(IsVisible = true)]
        CommonSettings = 4, // Allgemeine Einstellungen

        [CalvetroPermissionInfo(IsVisible = true)]
        ChangeSystem = 5, // Systemwechsel

        /// <summary>
        /// MWS counterpart of ChangeSystem (5), kept as a separate code without the visibility
        /// attribute.
        /// </summary>
        MwsChangeSystem = 6, // Systemwechsel (MWS)

        [CalvetroPermissionInfo(IsVisible = true)]
        ChangeFolder = 7, // Ordnerwechsel

        #endregion

        #region Studio-Menü: Ordner

        [CalvetroPermissionInfo(IsVisible = true)]
        Search = 8, // Suchen

        [CalvetroPermissionInfo(IsVisible = true)]
        ShowTypeFilter = 9, // Filter anzeigen (Objekttyp-Filter)

        #endregion

        #region Studio-Menü: System

        [CalvetroPermissionInfo(IsVisible = true)]
        TransferSystem = 10, // Transfer

        [CalvetroPermissionInfo(IsVisible = true)]
        SynchronizeSystem = 11, // Synchronisation

        #endregion

        #region Studio-Menü: Administration

        [CalvetroPermissionInfo(IsVisible = true)]
        Administrate = 12, // 'Administration: Administration ausführen (Muss zum Zugriff auf Administration gesetzt sein)'

        #endregion

        #region MWS-Funktionen
        /// <summary>
        /// The MWS functions run without gaps from 13 to 35, one number per function, and none
        /// carries CalvetroPermissionInfo.
        /// </summary>
        MwsDownloadDocument = 13,
        MwsProcessList = 14,
        MwsForwaredProcessList = 15,
        MwsInsertDocument = 16,
        MwsInsertBlock = 17,
        MwsSetBundlePrinter = 18,
        MwsSetDocumentPrinter = 19,
        MwsSetDocumentPrinterWizzard = 20,
        MwsManualForwardProcess = 21,
        MwsCreateDocuments = 22,
        MwsDataSelection = 23,
        MwsPrintAndArchive = 24,
        MwsAdministrate = 25,
        MwsProcessListFromDefinedUser = 26,
        MwsChangeFolder = 27,
        MwsViewProcess = 28,
        MwsViewStack = 29,
        MwsViewOpenEnvelope = 30,
        MwsViewOpenJob = 31,
        MwsClearCache = 32,
        MwsLoadExternalDocumentFile = 33,
        MwsLoadExternalBlockFile = 34,
        MwsDocumentSaveAs = 35,
        #endregion

        #region zusätzlicher Bereich
        /// <summary>
        /// This block continues the numbering right after the MWS block, at 36 to 38.
        /// </summary>
        [CalvetroPermissionInfo(IsVisible = true)]
        CreateReleaseVersion = 36, // Veröffentlichen

        [CalvetroPermissionInfo(IsVisible = true)]
        FinalDelete = 37, // Endgültig Löschen

        [CalvetroPermissionInfo(IsVisible = true)]
        ReportGeneration = 38, // Reporte Generation
        #endregion

        /// <summary>
        /// Two more MWS rights, 39 and 40, sit outside the MWS region, between the additional block
        /// and the administration menu.
        /// </summary>
        MwsEditTextDocument = 39,
        MwsEditTextComponent = 40,

        #region Administration-Menü

        /// <summary>
        /// The administration-menu entries take 41 to 45, which ends the low-numbered range.
        /// </summary>
        [CalvetroPermissionInfo(IsVisible = true)]
        LockedObjects = 41, // 'Administration: Gesperrte Objekte ausführen'

        [CalvetroPermissionInfo(IsVisible = true)]
        WorkVersions = 42, // 'Administration: Arbeitsversionen ausführen'

        [CalvetroPermissionInfo(IsVisible = true)]
        ScheduledTransfers = 43, // 'Administration: geplante Transfers ausführen'

        [CalvetroPermissionInfo(IsVisible = true)]
        TransferHistory = 44, // 'Administration: Transferhistorie ausführen'

        [CalvetroPermissionInfo(IsVisible = true)]
        DeletedObjects = 45, // 'Administration: Gelöschte Objekte ausführen'
        #endregion

        /*--------------------------------------------------
         *        H I N W E I S:
         *  - On Maintype (X00) sets the whole type is allowed
         * 
         *  - Reihenfolge der Typen muss Systemweit beibehalten werden !! 
         *  - Neue Typen müssen automatisch folgen (1-9)!!
         *  - Bestehende Typen DÜRFEN NICHT geändert werden!!
         *--------------------------------------------------*/

        //##########################################
        //     T e x t s y s t e m
        //##########################################
        ModifyFontFace = 2000,
        /// <summary>
        /// The text-system codes run from 2000 to 2007 with no gaps. The next code above this block
        /// is 3000.
        /// </summary>
        ModifyFontSize = 2001,
        ModifyFontColour = 2002,
        ModifyFontStyleBold = 2003,
        ModifyFontStyleItalic = 2004,
        ModifyFontStyleUnderline = 2005,
        ModifyFontAlignment = 2006,
        CanPrintInPreview = 2007,

        #region ODIN

        #region Laufzeit
        /// <summary>
        /// The ODIN runtime process actions occupy 3000 to 3005. The stack and job actions start
        /// again at 3500, leaving 3006 to 3499 unused.
        /// </summary>
        [CalvetroPermissionInfo(IsVisible = true)]
        OdinProcessUnlock = 3000,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinProcessSetBack = 3001,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinProcessCreateStack = 3002,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinProcessDelete = 3003,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinProcessSuspend = 3004,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinOpenJobCreateStack = 3005,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinStackEdit = 3500,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinStackFree = 3501,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinStackDelete = 3502,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinStackSetBack = 3503,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinStackSetBackToStreaming = 3504,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinStackLock = 3505,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinStackUnlock = 3506,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinStackSetBackTo = 3507,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinJobSetState = 3508,

        /// <summary>
        /// OdinJobSetPrinter is 3510 and the Test member after it is 3509, so declaration order is
        /// not numeric order here. Sorting by value puts Test before OdinJobSetPrinter.
        /// </summary>
        [CalvetroPermissionInfo(IsVisible = true)]
        OdinJobSetPrinter = 3510,

        /// <summary>
        /// Unlike the ODIN members around it, Test has no visibility attribute.
        /// </summary>
        Test = 3509,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinStackEnvelopeRemove = 3511,

        [CalvetroPermissionInfo(IsVisible = true)]
        OdinJobRemove = 3512,
        #endregion

        #region BOM
        /// <summary>
        /// The BOM correspondence actions continue the ODIN numbering at 3513 and 3514, inside the
        /// outer ODIN region.
        /// </summary>
        [CalvetroPermissionInfo(IsVisible = true)]
        BomResubmitCorrespondence = 3513,

        /// <summary>
        /// At 3514, this is the highest code in the enum.
        /// </summary>
        [CalvetroPermissionInfo(IsVisible = true)]
        BomSetCorrespondenceToError = 3514
        #endregion BOM

        #endregion
    }
}
