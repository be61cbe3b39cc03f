/*
 * Holds constant string keys that name context details, such as object position path, parent
 * document, script name, script line and condition name.
 */
namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// The values are const, so they are copied into callers at compile time, and changing one
    /// needs those callers recompiled.
    /// </summary>
    public static class ExeptionDataConsts {
        
        public const string Key_PositionPath = "ObjectPositionPath";
        
        public const string Key_ParentDocument = "ParentDocument";
        
        public const string Key_ParentBlock = "ParentBlock";
        
        public const string Key_ScriptName = "ScriptName";
        
        public const string Key_ScriptLine = "ScriptLine";
        
        public const string Key_ConditionName = "ConditionName";
        
        public const string Key_ObjectName = "ObjectName";
        
        public const string Key_ObjectType = "ObjectType";
    }
}
