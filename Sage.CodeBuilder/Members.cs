using System.Collections.Generic;

namespace Sage.CodeBuilder
{
    /// <summary>
    /// A field of a generated class, with an optional initial value.
    /// </summary>
    public class FieldElement
    {
        #region Members
        private readonly string m_name;
        private readonly AccessModifier m_access;
        private readonly DataType m_type;
        private string m_assignmentExpression;
        #endregion

        /// <summary>
        /// Creates a field with the given name, access and type.
        /// </summary>
        public FieldElement(string name, AccessModifier access, DataType type)
        {
            m_name = name;
            m_access = access;
            m_type = type;
        }

        /// <summary>
        /// Sets the C# expression the field is initialised with, written as given.
        /// </summary>
        public void SetAssignmentExpression(string expression)
        {
            m_assignmentExpression = expression;
        }

        internal string Name { get { return m_name; } }

        internal DataType Type { get { return m_type; } }

        internal void Write(SourceWriter writer)
        {
            string assignment = m_assignmentExpression == null ? string.Empty : " = " + m_assignmentExpression;
            writer.WriteLine(string.Format("{0} {1} {2}{3};",
                SourceWriter.Keyword(m_access), m_type.TypeName, m_name, assignment));
        }
    }

    /// <summary>
    /// A property of a generated class, either backed by a field or with a getter of its own.
    /// </summary>
    public class PropertyElement
    {
        #region Members
        private readonly string m_name;
        private readonly AccessModifier m_access;
        private readonly DataType m_type;
        private readonly FieldElement m_backingField;
        private readonly List<string> m_attributes = new List<string>();
        private readonly CodeBlock m_getterBlock = new CodeBlock();
        private bool m_isOverriding;
        #endregion

        /// <summary>
        /// Creates a property whose body is given through GetterBlock.
        /// </summary>
        public PropertyElement(string name, AccessModifier access, DataType type)
        {
            m_name = name;
            m_access = access;
            m_type = type;
        }

        /// <summary>
        /// Creates a property of the field's type that reads and writes the given field.
        /// </summary>
        public PropertyElement(string name, AccessModifier access, FieldElement backingField, PropertyAccessorType accessorType)
            : this(name, access, backingField.Type)
        {
            m_backingField = backingField;
        }

        /// <summary>
        /// The attributes written before the property, each without brackets.
        /// </summary>
        public List<string> Attributes { get { return m_attributes; } }

        /// <summary>
        /// The lines written verbatim inside the property's braces.
        /// </summary>
        public CodeBlock GetterBlock { get { return m_getterBlock; } }

        /// <summary>
        /// Marks the property as overriding a base class property.
        /// </summary>
        public void SetIsOverriding()
        {
            m_isOverriding = true;
        }

        internal void Write(SourceWriter writer)
        {
            foreach (string attribute in m_attributes)
            {
                writer.WriteLine("[" + attribute + "]");
            }
            writer.WriteLine(string.Format("{0}{1} {2} {3}",
                SourceWriter.Keyword(m_access), m_isOverriding ? " override" : string.Empty, m_type.TypeName, m_name));
            writer.Open();
            if (m_backingField != null)
            {
                writer.WriteLine(string.Format("get {{ return {0}; }}", m_backingField.Name));
                writer.WriteLine(string.Format("set {{ {0} = value; }}", m_backingField.Name));
            }
            foreach (string line in m_getterBlock.Lines)
            {
                writer.WriteLine(line);
            }
            writer.Close();
        }
    }

    /// <summary>
    /// The constructor of a generated class, optionally passing parameters on to the base class.
    /// </summary>
    public class ConstructorElement
    {
        #region Members
        private readonly string m_className;
        private readonly ParameterCollection m_parameters = new ParameterCollection();
        private readonly List<string> m_baseParameters = new List<string>();
        private readonly CommentElement m_comment = new CommentElement();
        #endregion

        internal ConstructorElement(string className)
        {
            m_className = className;
        }

        /// <summary>
        /// The constructor's parameters.
        /// </summary>
        public ParameterCollection Parameters { get { return m_parameters; } }

        /// <summary>
        /// The documentation comment written before the constructor.
        /// </summary>
        public CommentElement Comment { get { return m_comment; } }

        /// <summary>
        /// Adds a name passed on to the base class constructor, as in : base(name).
        /// </summary>
        public void AddDerivedBaseParameter(string name)
        {
            m_baseParameters.Add(name);
        }

        internal void Write(SourceWriter writer)
        {
            m_comment.Write(writer);
            writer.WriteLine(string.Format("public {0}({1})", m_className, m_parameters.ToParameterList()));
            if (m_baseParameters.Count > 0)
            {
                writer.WriteLine(string.Format("    : base({0})", string.Join(", ", m_baseParameters)));
            }
            writer.Open();
            writer.Close();
        }
    }
}
