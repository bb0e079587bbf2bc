/*
 * Wraps a numeric conversion error code and maps it to an ErrorMessageCategory for display. Every
 * code is bit 3 (value 8) plus low bits that tell errors apart, so the values run from 8 to 13.
 * Instances come from a code through the implicit uint conversion and compare equal by code value,
 * not by reference.
 */
namespace DownloaderCommon.Errors
{
    public class ConversionError : IError
    {
        /// <summary>
        /// Bit 3 marks conversion errors; None is exactly this value with no low bits set.
        /// </summary>
        private const uint Namespace = 1 << 3;

        public const uint None = 1 << 3;
        public const uint CannotSave = 1 << 3 | 1 << 0;
        public const uint InitializationFailed = 1 << 3 | 1 << 1;
        public const uint ConversionFailed = 1 << 3 | 1 << 1 | 1 << 0;
        public const uint Unknown = 1 << 3 | 1 << 2;
        private const uint CantCreateDirectoryCode = 1 << 3 | 1 << 2 | 1 << 0;

        // Handed out as an error (IError), so it is a ConversionError of its own.
        public static ConversionError CantCreateDirectory => CantCreateDirectoryCode;

        public uint Error { get; set; }

        /// <summary>
        /// None (8), Unknown (12) and any unlisted code fall through to Unknown.
        /// </summary>
        public ErrorMessageCategory GetMessageCategory()
        {
            switch (Error)
            {
                case CannotSave: return ErrorMessageCategory.CannotSave;
                case CantCreateDirectoryCode: return ErrorMessageCategory.CannotCreateDirectory;
                case InitializationFailed:
                case ConversionFailed: 
                    return ErrorMessageCategory.ConversionFailed;
            }

            return ErrorMessageCategory.Unknown;
        }

        /// <summary>
        /// Two nulls are equal and a single null is not; otherwise this defers to Equals.
        /// </summary>
        public static bool operator ==(ConversionError firstError, ConversionError secondError)
        {
            if (ReferenceEquals(firstError, null))
            {
                return ReferenceEquals(secondError, null);
            }

            return firstError.Equals(secondError);
        }

        public static bool operator !=(ConversionError firstError, ConversionError secondError)
        {
            return !(firstError == secondError);
        }

        public bool Equals(ConversionError other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other.Error == Error;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact type, so an instance of a derived class never equals a
            // ConversionError here.
            if (obj.GetType() != typeof(ConversionError))
            {
                return false;
            }

            return Equals((ConversionError) obj);
        }

        /// <summary>
        /// Each conversion creates a new instance, so compare with == or Equals, which look at the
        /// code.
        /// </summary>
        public static implicit operator ConversionError(uint code)
        {
            return new ConversionError { Error = code };
        }

        public override int GetHashCode()
        {
            return Error.GetHashCode();
        }
    }
}
