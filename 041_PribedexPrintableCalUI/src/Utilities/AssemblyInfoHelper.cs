/*
 * Reads descriptive values of the assembly that defines a given type, looking up each assembly
 * attribute on every read rather than caching it.
 */
using System;
using System.IO;
using System.Reflection;

namespace Pribedex.PrintableCal.UI.Utilities
{
    /// <summary>
    /// Reads the assembly attributes (title, company, ...) of the assembly that defines a type.
    /// </summary>
    public class AssemblyInfoHelper
    {
        private readonly Assembly m_assembly;

        public AssemblyInfoHelper(Type type)
        {
            m_assembly = type.Assembly;
        }

        public string FileName
        {
            // Location is empty for an assembly loaded from bytes, and in that case this returns
            // an empty string.
            get { return Path.GetFileName(m_assembly.Location); }
        }

        public string AssemblyVersion
        {
            get { return m_assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// The assembly's title, or its name when it has none.
        /// </summary>
        public string Title
        {
            get
            {
                string title = GetAttribute<AssemblyTitleAttribute>()?.Title;
                // Both a missing attribute and an empty title fall back to the assembly's simple
                // name.
                return string.IsNullOrEmpty(title) ? m_assembly.GetName().Name : title;
            }
        }

        public string Company
        {
            get { return GetAttribute<AssemblyCompanyAttribute>()?.Company ?? ""; }
        }

        public string Description
        {
            get { return GetAttribute<AssemblyDescriptionAttribute>()?.Description ?? ""; }
        }

        public string Copyright
        {
            get { return GetAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? ""; }
        }

        private T GetAttribute<T>() where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(m_assembly, typeof(T));
        }
    }
}
