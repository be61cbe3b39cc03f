using System;

namespace IxleRen.Common.Types
{

    /// <summary>
    /// Indicate that the class should be proxy generated as an alias name class.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ScriptAliasNameAttribute : Attribute
    {
        /// <summary>
        /// Null unless set through the one-argument constructor or the setter.
        /// </summary>
        private string fAliasName;


        /// <summary>
        /// Gets or sets the name of the alias.
        /// </summary>
        /// <value>The name of the alias.</value>
        public string AliasName
        {
            get { return fAliasName; }
            set { fAliasName = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptAliasNameAttribute"/> class.
        /// </summary>
        public ScriptAliasNameAttribute()
        { }


        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptAliasNameAttribute"/> class.
        /// </summary>
        /// <param name="aliasName">Name of the alias.</param>
        public ScriptAliasNameAttribute(string aliasName): this()
        {
            fAliasName = aliasName;
        }
    }
}
