/*
 * Checks one named text value before it is used as a number. Failing input sets a readable
 * ErrorMessage.
 */
using System;

namespace Calc
{
    public class Validation
    {
        public Validation(string ParamName, string ParamValue, bool ParamIsRequired)
        {
            Name = ParamName;
            Value = ParamValue;
            IsRequired = ParamIsRequired;
        }

        public string Value { get; set; }
        public string Name { get; set; }
        public bool IsRequired { get; set; }
        public string ErrorMessage { get; private set; }

        public bool IsDoubleValid()
        {
            // A blank or whitespace value fails only when required, and a blank optional value
            // passes without being parsed.
            if (string.IsNullOrWhiteSpace(Value))
            {
                if (IsRequired)
                {
                    ErrorMessage = string.Format("{0} is required.", Name);
                    return false;
                }
                return true;
            }

            double tempDbl;
            // Double.TryParse follows the current culture's number format.
            if (!Double.TryParse(Value, out tempDbl))
            {
                ErrorMessage = string.Format("{0} must be numeric.", Name);
                return false;
            }

            // Zero passes, and only negative values are rejected.
            if (tempDbl < 0)
            {
                ErrorMessage = string.Format("{0} must be greater than or equal to zero.", Name);
                return false;
            }

            // ErrorMessage is assigned only on the failing paths, so after a pass it still holds
            // any earlier message.
            return true;
        }
    }
}
