using System;
using System.Collections.Generic;

namespace Sage.CodeBuilder
{
    /// <summary>
    /// A namespace with its using statements and classes, rendered as C# source by ToString.
    /// </summary>
    public class NamespaceUnit
    {
        #region Members
        private readonly string m_name;
        private readonly List<string> m_usingStatements = new List<string>();
        private readonly List<ClassElement> m_classes = new List<ClassElement>();
        #endregion

        /// <summary>
        /// Creates an empty namespace of the given name.
        /// </summary>
        public NamespaceUnit(string name)
        {
            m_name = name;
        }

        /// <summary>
        /// Adds a using statement, given whole, for example "using System;".
        /// </summary>
        public void AddUsingStatement(string statement)
        {
            m_usingStatements.Add(statement);
        }

        /// <summary>
        /// Creates a class, adds it to the namespace and returns it.
        /// </summary>
        public ClassElement CreateClass(AccessModifier access, string name)
        {
            ClassElement element = new ClassElement(access, name);
            m_classes.Add(element);
            return element;
        }

        /// <summary>
        /// Returns the whole namespace as compilable C# source.
        /// </summary>
        public override string ToString()
        {
            SourceWriter writer = new SourceWriter();
            foreach (string statement in m_usingStatements)
            {
                writer.WriteLine(statement);
            }
            writer.WriteBlankLine();
            writer.WriteLine("namespace " + m_name);
            writer.Open();
            for (int i = 0; i < m_classes.Count; i++)
            {
                if (i > 0)
                {
                    writer.WriteBlankLine();
                }
                m_classes[i].Write(writer);
            }
            writer.Close();
            return writer.ToString();
        }
    }

    /// <summary>
    /// A class of a namespace unit: its comment, base types, fields, constructor and properties.
    /// </summary>
    public class ClassElement
    {
        #region Members
        private readonly AccessModifier m_access;
        private readonly string m_name;
        private readonly CommentElement m_comment = new CommentElement();
        private readonly List<string> m_inheritanceTypes = new List<string>();
        private readonly ConstructorElement m_defaultConstructor;
        private readonly List<FieldElement> m_fields = new List<FieldElement>();
        private readonly List<PropertyElement> m_properties = new List<PropertyElement>();
        #endregion

        internal ClassElement(AccessModifier access, string name)
        {
            m_access = access;
            m_name = name;
            m_defaultConstructor = new ConstructorElement(name);
        }

        #region Properties
        /// <summary>
        /// The documentation comment written before the class.
        /// </summary>
        public CommentElement Comment { get { return m_comment; } }

        /// <summary>
        /// The constructor, always written.
        /// </summary>
        public ConstructorElement DefaultConstructor { get { return m_defaultConstructor; } }

        /// <summary>
        /// The fields, in the order written.
        /// </summary>
        public List<FieldElement> Fields { get { return m_fields; } }

        /// <summary>
        /// The properties, in the order written.
        /// </summary>
        public List<PropertyElement> Properties { get { return m_properties; } }
        #endregion

        /// <summary>
        /// Adds a base class or interface, named by the type's full name.
        /// </summary>
        public void AddInheritanceType(Type type)
        {
            m_inheritanceTypes.Add(new DataType(type).TypeName);
        }

        /// <summary>
        /// Adds a base class or interface, named by the given C# text.
        /// </summary>
        public void AddInheritanceType(string typeName)
        {
            m_inheritanceTypes.Add(typeName);
        }

        internal void Write(SourceWriter writer)
        {
            m_comment.Write(writer);
            string bases = m_inheritanceTypes.Count > 0 ? " : " + string.Join(", ", m_inheritanceTypes) : string.Empty;
            writer.WriteLine(string.Format("{0} class {1}{2}", SourceWriter.Keyword(m_access), m_name, bases));
            writer.Open();
            foreach (FieldElement field in m_fields)
            {
                field.Write(writer);
            }
            if (m_fields.Count > 0)
            {
                writer.WriteBlankLine();
            }
            m_defaultConstructor.Write(writer);
            foreach (PropertyElement property in m_properties)
            {
                writer.WriteBlankLine();
                property.Write(writer);
            }
            writer.Close();
        }
    }
}
