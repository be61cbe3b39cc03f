/*
 * Holds ILGenerator instructions that can be emitted into a generator or a DynamicMethod, saved to
 * or loaded from a stream, byte array or file, and turned into a DynamicMethod for a host type.
 */
using System;
using System.IO;
using System.Reflection.Emit;

namespace IxleRen.Common.Types {
    
    /// <summary>
    /// Stellt die Schnittstelle zu einem Container für zu verarbeitenden <see cref="T:System.Reflection.Emit.ILGenerator"/>-Anweisungen dar.
    /// </summary>
    public interface IInstructionContainer {
        
        void Emit(ILGenerator generator);
        
        void Emit(DynamicMethod dynamicMethod);
        
        void SaveToStream(Stream serializationStream);
        
        void LoadFromStream(Stream serializationStream);
        
        void LoadFromByteArray(byte[] buffer);
        
        byte[] SaveToByteArray();
        
        void SaveToFile(string fileName);
        
        void LoadFromFile(string fileName);
        
        DynamicMethod CreateDynamicMethod(Type hostType);
    }
}
