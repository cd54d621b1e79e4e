// Stand-in for the TraceTool tracing library: writes messages to the System.Diagnostics trace
// listeners, indented by the current Indent depth, and objects as their public fields and
// properties.
using System;
using System.Reflection;
using System.Text;

namespace TraceTool
{
    public class TraceToSend
    {
        private readonly string m_Category;
        private int m_IndentLevel;

        internal TraceToSend(string category)
        {
            m_Category = category;
        }

        public int IndentLevel
        {
            get { return m_IndentLevel; }
        }

        public void Send(string leftMsg)
        {
            System.Diagnostics.Trace.WriteLine(new string(' ', m_IndentLevel * 2) + leftMsg, m_Category);
        }

        /// <summary>The message with a second column (shown after a tab).</summary>
        public void Send(string leftMsg, string rightMsg)
        {
            Send(leftMsg + "\t" + rightMsg);
        }

        public void Indent(string leftMsg)
        {
            Send(leftMsg);
            m_IndentLevel++;
        }

        public void UnIndent(string leftMsg)
        {
            if (m_IndentLevel > 0)
                m_IndentLevel--;
            Send(leftMsg);
        }

        /// <summary>
        /// Sends the message; the colour (ARGB) is written after it, as there is no viewer to
        /// colour the column.
        /// </summary>
        public void SendBackgroundColor(string leftMsg, int color, int colId)
        {
            Send(leftMsg + " [color " + color.ToString("X8") + ", column " + colId + "]");
        }

        public void SendObject(string leftMsg, object obj, TraceDisplayFlags flags)
        {
            StringBuilder sb = new StringBuilder(leftMsg);
            if (obj == null)
            {
                sb.Append(": null");
            }
            else if ((flags & TraceDisplayFlags.ShowFields) != 0)
            {
                Type type = obj.GetType();
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                    sb.AppendLine().Append("  ").Append(field.Name).Append(" = ").Append(field.GetValue(obj));
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.GetIndexParameters().Length == 0 && property.CanRead)
                        sb.AppendLine().Append("  ").Append(property.Name).Append(" = ").Append(property.GetValue(obj, null));
                }
            }
            else
            {
                sb.Append(": ").Append(obj);
            }
            Send(sb.ToString());
        }
    }
}
