using System;
using System.Collections.Generic;
using System.Text;

namespace Sage.CodeBuilder
{
    /// <summary>
    /// The access keyword written before a generated class or member.
    /// </summary>
    public enum AccessModifier
    {
        /// <summary>public</summary>
        Public,
        /// <summary>private</summary>
        Private,
        /// <summary>protected</summary>
        Protected
    }

    /// <summary>
    /// The accessors a field-backed property is given.
    /// </summary>
    public enum PropertyAccessorType
    {
        /// <summary>A getter that returns the field and a setter that assigns it.</summary>
        GetAndSet
    }

    /// <summary>
    /// The type of a generated field, parameter or property, held as the C# text that names it.
    /// </summary>
    public class DataType
    {
        private readonly string m_typeName;

        /// <summary>
        /// The C# string type.
        /// </summary>
        public static readonly DataType StringDataType = new DataType("string");

        /// <summary>
        /// A type named by its full name, for example System.Management.ManagementObject.
        /// </summary>
        public DataType(Type type)
        {
            m_typeName = type.FullName;
        }

        /// <summary>
        /// A type named by the given C# text, written as given, for example "ushort[]".
        /// </summary>
        public DataType(string typeName)
        {
            m_typeName = typeName;
        }

        internal string TypeName { get { return m_typeName; } }
    }

    /// <summary>
    /// The /// documentation comment written before a generated class or member.
    /// </summary>
    public class CommentElement
    {
        private readonly List<string> m_summaryLines = new List<string>();
        private readonly List<string> m_exceptionLines = new List<string>();

        /// <summary>
        /// Adds a line to the summary section.
        /// </summary>
        public void AddSummaryLine(string line)
        {
            m_summaryLines.Add(line);
        }

        /// <summary>
        /// Adds an exception line naming the exception type and when it is thrown.
        /// </summary>
        public void AddExceptionLine(string exceptionType, string text)
        {
            m_exceptionLines.Add(string.Format("<exception cref=\"{0}\">{1}</exception>", exceptionType, text));
        }

        internal void Write(SourceWriter writer)
        {
            if (m_summaryLines.Count > 0)
            {
                writer.WriteLine("/// <summary>");
                foreach (string line in m_summaryLines)
                {
                    writer.WriteLine("/// " + line);
                }
                writer.WriteLine("/// </summary>");
            }
            foreach (string line in m_exceptionLines)
            {
                writer.WriteLine("/// " + line);
            }
        }
    }

    /// <summary>
    /// A block of source lines written verbatim, such as the body of a property.
    /// </summary>
    public class CodeBlock
    {
        private readonly List<string> m_lines = new List<string>();

        /// <summary>
        /// Adds one line of source, written as given.
        /// </summary>
        public void AddSourceExpressionLine(string line)
        {
            m_lines.Add(line);
        }

        internal List<string> Lines { get { return m_lines; } }
    }

    /// <summary>
    /// The parameters of a generated constructor, in the order they were added.
    /// </summary>
    public class ParameterCollection
    {
        private readonly List<string> m_parameters = new List<string>();

        /// <summary>
        /// Adds a parameter of the given type and name.
        /// </summary>
        public void Add(DataType type, string name)
        {
            m_parameters.Add(type.TypeName + " " + name);
        }

        internal string ToParameterList()
        {
            return string.Join(", ", m_parameters);
        }
    }

    /// <summary>
    /// Collects source lines with the indentation of the current block.
    /// </summary>
    internal class SourceWriter
    {
        private readonly StringBuilder m_text = new StringBuilder();
        private int m_depth;

        public void WriteLine(string line)
        {
            m_text.Append(' ', m_depth * 4).AppendLine(line);
        }

        public void WriteBlankLine()
        {
            m_text.AppendLine();
        }

        public void Open()
        {
            WriteLine("{");
            m_depth++;
        }

        public void Close()
        {
            m_depth--;
            WriteLine("}");
        }

        public override string ToString()
        {
            return m_text.ToString();
        }

        public static string Keyword(AccessModifier access)
        {
            return access.ToString().ToLowerInvariant();
        }
    }
}
