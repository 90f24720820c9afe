// Stand-in for the CAD host's .NET API (Gssoft.Gscad.EditorInput), written from the library's
// calls; a real plug-in build uses the host's own assemblies instead. The command line is the
// console: answers are read line by line from Console.In, prompts written to Console.Out, and the
// end of input is the user's Esc.
using System;
using System.Globalization;
using System.Linq;
using Gssoft.Gscad.DatabaseServices;

namespace Gssoft.Gscad.EditorInput
{
    public enum PromptStatus
    {
        OK,
        Cancel,
        None,
        Error
    }

    public abstract class PromptNumericalOptions
    {
        protected PromptNumericalOptions(string message)
        {
            Message = message;
        }

        public string Message { get; }
        public bool AllowNone { get; set; }
        public bool AllowNegative { get; set; } = true;
        public bool AllowZero { get; set; } = true;
        public bool UseDefaultValue { get; set; }
    }

    public class PromptIntegerOptions : PromptNumericalOptions
    {
        public PromptIntegerOptions(string message) : base(message)
        {
        }

        public int DefaultValue { get; set; }
    }

    public class PromptDoubleOptions : PromptNumericalOptions
    {
        public PromptDoubleOptions(string message) : base(message)
        {
        }

        public double DefaultValue { get; set; }
    }

    public class PromptIntegerResult
    {
        internal PromptIntegerResult(PromptStatus status, double value)
        {
            Status = status;
            Value = (int)value;
        }

        public PromptStatus Status { get; }
        public int Value { get; }
    }

    public class PromptDoubleResult
    {
        internal PromptDoubleResult(PromptStatus status, double value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }
        public double Value { get; }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public bool AllowDuplicates { get; set; }
    }

    /// <summary>
    /// An entity passes when each value matches it, ignoring case: code 0 its DXF name, code 8 its
    /// layer.
    /// </summary>
    public class SelectionFilter
    {
        private readonly TypedValue[] values;

        public SelectionFilter(TypedValue[] value)
        {
            values = value;
        }

        internal bool Passes(Entity entity)
        {
            // Each value is compared whole, so wildcard patterns, which the host's filters accept,
            // match nothing here. Any code other than 0 or 8 compares against null, so an entity
            // passes such a value only when the value itself is not a string.
            return values.All(value => string.Equals(value.TypeCode == 0 ? entity.DxfName : value.TypeCode == 8 ? entity.Layer : null,
                value.Value as string, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class SelectionSet
    {
        private readonly ObjectId[] ids;

        internal SelectionSet(ObjectId[] ids)
        {
            this.ids = ids;
        }

        public ObjectId[] GetObjectIds() => (ObjectId[])ids.Clone();
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, ObjectId[] ids)
        {
            Status = status;
            Value = status == PromptStatus.OK ? new SelectionSet(ids) : null;
        }

        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public class Editor
    {
        private readonly Database database;

        internal Editor(Database database)
        {
            this.database = database;
        }

        public void WriteMessage(string message)
        {
            Console.Out.Write(message);
        }

        public PromptIntegerResult GetInteger(PromptIntegerOptions options)
        {
            return new PromptIntegerResult(Ask(options, options.DefaultValue, true, out double value), value);
        }

        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            return new PromptDoubleResult(Ask(options, options.DefaultValue, false, out double value), value);
        }

        /// <summary>
        /// The answer ALL picks every entity of the current space that passes the filter; any
        /// other answer picks nothing, and a selection that ends empty is an Error.
        /// </summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            Console.Out.Write("\n" + options.MessageForAdding + " ");
            string answer = Console.In.ReadLine();
            if (answer == null)
            {
                return new PromptSelectionResult(PromptStatus.Cancel, null);
            }
            return Selected(answer.Trim().Equals("ALL", StringComparison.OrdinalIgnoreCase) ? Pick(filter) : new ObjectId[0]);
        }

        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            // Only entities of the current space are searched here, whereas the host's SelectAll
            // takes matching entities from every space of the drawing.
            return Selected(Pick(filter));
        }

        private ObjectId[] Pick(SelectionFilter filter)
        {
            return database.Open<BlockTableRecord>(database.CurrentSpaceId).EntityIds
                .Where(id => !id.IsErased && filter.Passes((Entity)id.Target)).ToArray();
        }

        private static PromptSelectionResult Selected(ObjectId[] ids)
        {
            return new PromptSelectionResult(ids.Length == 0 ? PromptStatus.Error : PromptStatus.OK, ids);
        }

        /// <summary>
        /// Asks until the answer is a number that the options allow, the default (an empty answer),
        /// or None where AllowNone; the end of input cancels.
        /// </summary>
        private static PromptStatus Ask(PromptNumericalOptions options, double defaultValue, bool integer, out double value)
        {
            while (true)
            {
                Console.Out.Write("\n" + options.Message + (options.UseDefaultValue ? " <" + defaultValue.ToString(CultureInfo.InvariantCulture) + "> " : " "));
                string answer = Console.In.ReadLine()?.Trim();
                value = defaultValue;
                if (answer == null)
                {
                    return PromptStatus.Cancel;
                }
                if (answer.Length == 0)
                {
                    if (options.UseDefaultValue)
                    {
                        return PromptStatus.OK;
                    }
                    if (options.AllowNone)
                    {
                        return PromptStatus.None;
                    }
                    continue;
                }
                string why = !TryParse(answer, integer, out value) ? (integer ? "Requires an integer value." : "Requires a numeric value.")
                    : value < 0.0 && !options.AllowNegative ? "Value must be positive."
                    : value == 0.0 && !options.AllowZero ? "Value must be nonzero."
                    : null;
                if (why == null)
                {
                    return PromptStatus.OK;
                }
                Console.Out.WriteLine(why);
            }
        }

        private static bool TryParse(string answer, bool integer, out double value)
        {
            if (!integer)
            {
                return double.TryParse(answer, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
            bool parsed = int.TryParse(answer, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int whole);
            value = whole;
            return parsed;
        }
    }
}
