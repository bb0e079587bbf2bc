/*
 * Converts enum variants to and from their member names. The constructor rejects type arguments
 * that are not enums.
 */
using System;

namespace Toggling.Experiments
{
    public class VariantConverter<TEnum> : IVariantsStringConverter<TEnum> where TEnum : struct
    {
        public string ToString(TEnum value)
        {
            return value.ToString();
        }

        public bool TryParseString(string value, out TEnum result)
        {
            // Enum.TryParse also accepts numeric strings, such as "7". IsDefined rejects numbers
            // that match no named member.
            return Enum.TryParse(value, out result) && Enum.IsDefined(typeof(TEnum), result);
        }

        public VariantConverter()
        {
            // The struct constraint alone allows any value type, such as int, so the enum check
            // happens here when the converter is built.
            if (!typeof(TEnum).IsEnum) { throw new InvalidOperationException("Sorry guys for seeing it at runtime. We can't force the generic type parameter to be Enum. Here is the best place to check this stuff."); }
        }
    }
}
