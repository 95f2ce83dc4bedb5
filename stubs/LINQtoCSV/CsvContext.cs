// Stand-in for LINQtoCSV's CsvContext.Read<T>: reads a CSV file lazily into records whose
// properties are matched to the header names. Quoted fields may hold separators, doubled quotes
// and line breaks. A blank cell leaves the property at null (or its default).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace LINQtoCSV
{
    public class CsvContext
    {
        public IEnumerable<T> Read<T>(string fileName, CsvFileDescription fileDescription) where T : class, new()
        {
            if (!fileDescription.FirstLineHasColumnNames)
                throw new NotSupportedException("LINQtoCSV stand-in: only files whose first line has column names are read");

            using (var reader = new StreamReader(fileName, Encoding.UTF8))
            {
                var header = ReadRow(reader, fileDescription.SeparatorChar);
                if (header == null)
                    yield break;

                var columns = MapHeader<T>(header, fileDescription, fileName);
                var errors = new List<Exception>();
                int lineNbr = 1;
                List<string> row;
                while ((row = ReadRow(reader, fileDescription.SeparatorChar)) != null)
                {
                    lineNbr++;
                    if (row.Count == 1 && row[0] == null)
                        continue; // an empty line

                    T record = null;
                    try
                    {
                        record = ReadRecord<T>(row, columns, fileDescription);
                    }
                    catch (Exception e)
                    {
                        errors.Add(new FormatException(string.Format("{0}, data row {1}: {2}", fileName, lineNbr, e.Message), e));
                        if (errors.Count >= fileDescription.MaximumNbrExceptions)
                            throw new AggregateException(errors);
                        continue;
                    }
                    yield return record;
                }

                if (errors.Count > 0)
                    throw new AggregateException(errors);
            }
        }

        static MemberInfo[] MapHeader<T>(List<string> header, CsvFileDescription fileDescription, string fileName)
        {
            var byName = new Dictionary<string, MemberInfo>();
            foreach (var member in typeof(T).GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!(member is PropertyInfo) && !(member is FieldInfo))
                    continue;
                var attribute = member.GetCustomAttribute<CsvColumnAttribute>();
                if (attribute == null && (fileDescription.EnforceCsvColumnAttribute || member is FieldInfo))
                    continue;
                var name = attribute != null && attribute.Name != null ? attribute.Name : member.Name;
                byName[name] = member;
            }

            var columns = new MemberInfo[header.Count];
            for (int i = 0; i < header.Count; i++)
            {
                var name = (header[i] ?? string.Empty).Trim();
                if (!byName.TryGetValue(name, out columns[i]))
                    throw new InvalidDataException(string.Format("{0}: column \"{1}\" has no matching field or property in {2}", fileName, name, typeof(T).Name));
            }
            return columns;
        }

        static T ReadRecord<T>(List<string> row, MemberInfo[] columns, CsvFileDescription fileDescription) where T : class, new()
        {
            if (row.Count > columns.Length && !fileDescription.IgnoreTooManyDataFieldsException)
                throw new InvalidDataException(string.Format("{0} fields where the header has {1}", row.Count, columns.Length));

            var record = new T();
            for (int i = 0; i < columns.Length; i++)
            {
                var value = i < row.Count ? row[i] : null;
                var member = columns[i];
                var attribute = member.GetCustomAttribute<CsvColumnAttribute>();
                if (string.IsNullOrEmpty(value))
                {
                    if (attribute != null && !attribute.CanBeNull)
                        throw new InvalidDataException(string.Format("column \"{0}\" is required", attribute.Name ?? member.Name));
                    continue;
                }

                var property = member as PropertyInfo;
                var type = property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
                var target = Nullable.GetUnderlyingType(type) ?? type;
                object converted;
                try
                {
                    converted = target == typeof(string) ? value : Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    throw new FormatException(string.Format("\"{0}\" in column \"{1}\" is not a {2}", value, attribute != null && attribute.Name != null ? attribute.Name : member.Name, target.Name), e);
                }

                if (property != null)
                    property.SetValue(record, converted);
                else
                    ((FieldInfo)member).SetValue(record, converted);
            }
            return record;
        }

        /// <summary>
        /// One row's fields, or null at the end of the file. An empty line gives one null field.
        /// An unquoted empty field is null; quotes are removed and doubled quotes become one.
        /// </summary>
        static List<string> ReadRow(TextReader reader, char separator)
        {
            int c = reader.Read();
            if (c == -1)
                return null;

            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, wasQuoted = false;
            while (true)
            {
                if (quoted)
                {
                    if (c == -1)
                        break;
                    if (c == '"')
                    {
                        if (reader.Peek() == '"')
                        {
                            field.Append('"');
                            reader.Read();
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append((char)c);
                    }
                }
                else if (c == -1 || c == '\n' || c == '\r')
                {
                    if (c == '\r' && reader.Peek() == '\n')
                        reader.Read();
                    break;
                }
                else if (c == separator)
                {
                    fields.Add(field.Length == 0 && !wasQuoted ? null : field.ToString());
                    field.Length = 0;
                    wasQuoted = false;
                }
                else if (c == '"' && field.Length == 0 && !wasQuoted)
                {
                    quoted = wasQuoted = true;
                }
                else
                {
                    field.Append((char)c);
                }
                c = reader.Read();
            }
            fields.Add(field.Length == 0 && !wasQuoted ? null : field.ToString());
            return fields;
        }
    }
}
