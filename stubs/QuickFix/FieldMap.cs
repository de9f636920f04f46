// Stand-in for the old QuickFIX .NET wrapper: FieldMap, Group, Header and the field classes
// (only the members the FIX vendors call).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace QuickFix
{
    public class FieldNotFound : Exception
    {
        public readonly int field;
        public FieldNotFound(int field) : base("Field not found: " + field) { this.field = field; }
    }

    /// <summary>Tag/value fields in the order they were first set, plus repeating groups by counter tag.</summary>
    public class FieldMap
    {
        /// <summary>
        /// Fields keep and are written in the order they were first set, whereas QuickFIX orders a
        /// field map by tag number and a group by its defined field order, so messages built here
        /// can serialise with fields in a different order.
        /// </summary>
        internal readonly List<int> order = new List<int>();
        internal readonly Dictionary<int, string> values = new Dictionary<int, string>();
        internal readonly Dictionary<int, List<Group>> groups = new Dictionary<int, List<Group>>();

        public void setField(int field, string value)
        {
            if (!values.ContainsKey(field))
                order.Add(field);
            values[field] = value ?? "";
        }

        public void setField(Field field) { setField(field.getField(), field.getValueAsString()); }
        public void setString(int field, string value) { setField(field, value); }
        public void setInt(int field, int value) { setField(field, value.ToString(CultureInfo.InvariantCulture)); }
        public void setDouble(int field, double value) { setField(field, value.ToString(CultureInfo.InvariantCulture)); }
        public void setChar(int field, sbyte value) { setField(field, ((char)value).ToString()); }
        public void setUtcTimeStamp(int field, DateTime value) { setField(field, value.ToString("yyyyMMdd-HH:mm:ss", CultureInfo.InvariantCulture)); }

        public bool isSetField(int field) { return values.ContainsKey(field); }

        public string getField(int field)
        {
            string value;
            if (!values.TryGetValue(field, out value))
                throw new FieldNotFound(field);
            return value;
        }

        public string getString(int field) { return getField(field); }
        /// <summary>
        /// A value that is not an integer throws FormatException from int.Parse here, where
        /// QuickFIX throws IncorrectDataFormat.
        /// </summary>
        public int getInt(int field) { return int.Parse(getField(field), CultureInfo.InvariantCulture); }
        public double getDouble(int field) { return double.Parse(getField(field), CultureInfo.InvariantCulture); }
        public sbyte getChar(int field) { return (sbyte)getField(field)[0]; }

        public DateTime getUtcTimeStamp(int field)
        {
            return DateTime.ParseExact(getField(field), new[] { "yyyyMMdd-HH:mm:ss", "yyyyMMdd-HH:mm:ss.fff", "yyyyMMdd-HH:mm:ss.ffffff", "yyyyMMdd-HH:mm:ss.fffffffff" },
                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        public bool hasGroup(int field) { return groupCount(field) > 0; }

        public int groupCount(int field)
        {
            List<Group> list;
            return groups.TryGetValue(field, out list) ? list.Count : 0;
        }

        /// <summary>Appends a copy of the group and sets its counter field to the new count.</summary>
        public void addGroup(Group group)
        {
            List<Group> list;
            if (!groups.TryGetValue(group.field(), out list))
                groups[group.field()] = list = new List<Group>();
            list.Add(group.Clone());
            setInt(group.field(), list.Count);
        }

        /// <summary>Copies the num-th (1-based) group of the group's counter tag into group.</summary>
        public Group getGroup(uint num, Group group)
        {
            List<Group> list;
            if (!groups.TryGetValue(group.field(), out list) || num < 1 || num > list.Count)
                throw new FieldNotFound(group.field());
            group.CopyFrom(list[(int)num - 1]);
            return group;
        }

        internal void CopyFrom(FieldMap other)
        {
            order.Clear(); values.Clear(); groups.Clear();
            order.AddRange(other.order);
            foreach (KeyValuePair<int, string> kv in other.values)
                values[kv.Key] = kv.Value;
            foreach (KeyValuePair<int, List<Group>> kv in other.groups)
            {
                List<Group> list = new List<Group>();
                foreach (Group g in kv.Value)
                    list.Add(g.Clone());
                groups[kv.Key] = list;
            }
        }

        /// <summary>Writes the fields as tag=value&lt;SOH&gt;, each group counter followed by its groups.</summary>
        internal virtual void Write(StringBuilder sb, ICollection<int> skip)
        {
            foreach (int tag in order)
            {
                if (skip != null && skip.Contains(tag))
                    continue;
                sb.Append(tag).Append('=').Append(values[tag]).Append('\x01');
                List<Group> list;
                if (groups.TryGetValue(tag, out list))
                    foreach (Group g in list)
                        g.Write(sb, null);
            }
        }
    }

    public class Group : FieldMap
    {
        private readonly int _field;
        private readonly int _delim;

        public Group(int field, int delim)
        {
            _field = field;
            _delim = delim;
        }

        public int field() { return _field; }
        public int delim() { return _delim; }

        public void set(Field field) { setField(field); }

        internal Group Clone()
        {
            Group g = new Group(_field, _delim);
            g.CopyFrom(this);
            return g;
        }

        internal override void Write(StringBuilder sb, ICollection<int> skip)
        {
            // The delimiter field opens every group instance.
            if (isSetField(_delim))
                sb.Append(_delim).Append('=').Append(values[_delim]).Append('\x01');
            base.Write(sb, new[] { _delim });
        }
    }

    public class Header : FieldMap
    {
    }

    public abstract class Field
    {
        private readonly int _tag;
        protected Field(int tag) { _tag = tag; }
        public int getField() { return _tag; }
        public abstract string getValueAsString();
    }

    public class StringField : Field
    {
        private readonly string _value;
        public StringField(int tag, string value) : base(tag) { _value = value; }
        public string getValue() { return _value; }
        public override string getValueAsString() { return _value; }
    }

    public class CharField : Field
    {
        private readonly char _value;
        public CharField(int tag, char value) : base(tag) { _value = value; }
        public char getValue() { return _value; }
        public override string getValueAsString() { return _value.ToString(); }
    }

    public class IntField : Field
    {
        private readonly int _value;
        public IntField(int tag, int value) : base(tag) { _value = value; }
        public int getValue() { return _value; }
        public override string getValueAsString() { return _value.ToString(CultureInfo.InvariantCulture); }
    }

    public class BeginString : StringField { public BeginString(string value) : base(8, value) { } }
    public class SenderCompID : StringField { public SenderCompID(string value) : base(49, value) { } }
    public class TargetCompID : StringField { public TargetCompID(string value) : base(56, value) { } }
    public class Symbol : StringField { public Symbol(string value) : base(55, value) { } }
    public class SecurityID : StringField { public SecurityID(string value) : base(48, value) { } }
    public class SecurityType : StringField { public SecurityType(string value) : base(167, value) { } }
    public class MaturityMonthYear : StringField { public MaturityMonthYear(string value) : base(200, value) { } }
    public class SecurityExchange : StringField { public SecurityExchange(string value) : base(207, value) { } }
    public class MDEntryType : CharField { public MDEntryType(char value) : base(269, value) { } }
}
