using System;
using System.Text;

namespace IxleRen.Common.Utils
{
	/// <summary>
	/// Provides helpfer methods for <see cref="Encoding"/>.
	/// </summary>
	public static class EncodingUtil
	{
		#region Interface implementation

		#region Public methods

		/// <summary>
		/// Get the <see cref="Encoding"/> of the value specified.
		/// </summary>
		/// <param name="value">Value used to get the <see cref="Encoding"/> for.</param>
		/// <returns>The <see cref="Encoding"/> based on the specified value.</returns>
		public static Encoding GetEncoding(string value)
		{
			try
			{
				if (String.IsNullOrEmpty(value))
				{
					// Null or empty means Encoding.Default.
					return Encoding.Default;
				}

        int codepage = 0;
        // A numeric string is taken as a code page number and is tried before any name lookup.
        if (Int32.TryParse(value, out codepage))
        {
          return Encoding.GetEncoding(codepage);
        }

				foreach (EncodingInfo encoding in Encoding.GetEncodings())
				{
					// Display name and name both compare ignoring case, and the first match wins.
					if ((String.Compare(encoding.DisplayName, value, true) == 0)
						|| (String.Compare(encoding.Name, value, true) == 0))
					{
						return Encoding.GetEncoding(encoding.Name);
					}
				}

				// This throw is caught below and wrapped again, so callers always see
				// InvalidOperationException with this message as its inner exception.
				throw new InvalidOperationException(SR.ErrorInvalidEncoding(value));
			}
			catch (Exception ex)
			{
				// wrap any exception to provide proper context information
				throw new InvalidOperationException(SR.ErrorGetEncoding(value, ex.Message), ex);
			}
		}

		#endregion

		#endregion
	}
}
