using System;
using System.Security;
using System.Text;

namespace IxleRen.Common.Utils
{
	/// <summary>
	/// Utility methods for <c>Array</c> class.
	/// </summary>
	public static class ArrayUtils
	{
		#region Interface implementation

		#region Public methods

		/// <summary>
		/// Returns an array of objects delimited by <paramref name="delimiter"/>.
		/// </summary>
		///	<typeparam name="T">The type of the element object in the array.</typeparam>
		/// <param name="array">Array to be converted into a delimited array.</param>
		/// <param name="delimiter">Delimiter of the array.</param>
		/// <returns>Delimited array.</returns>
		public static string CreateDelimitedString<T>(T[] array, string delimiter)
		{
			// The delimiter goes only between elements, never after the last: {1,2,3} with ","
			// gives "1,2,3", and an empty array gives "". A null array throws
			// NullReferenceException.
			StringBuilder delimitedArray = new StringBuilder(String.Empty);

			for (int i = 0; i < array.Length; i++)
			{
				if (i < array.Length - 1)
				{
					delimitedArray.AppendFormat("{0}{1}", array[i], delimiter);
				}
				else
				{
					delimitedArray.Append(array[i]);
				}
			}
			return delimitedArray.ToString();
		}

		/// <summary>
		/// Concatenates the specified arrays into one array.
		/// </summary>
		/// <typeparam name="T">The type of the element object in the array.</typeparam>
		/// <param name="items">The item arrays to be concatenated into one array.</param>
		/// <returns>The concatenated array.</returns>
		public static T[] Concat<T>(params T[][] items)
		{
			// Create returning array with its appropriate size
			int length = 0;
			// A sizing pass comes first so the result is allocated once. For {1,2} and {3} the
			// length is 3 and the second array is copied at offset 2. A null inner array throws
			// here.
			foreach (T[] tempItem in items)
			{
				length += tempItem.Length;
			}
			T[] concatenatedArray = new T[length];

			// Copy the "items" into the returning concatenated array
			int offset = 0;
			foreach (T[] tempItem in items)
			{
				tempItem.CopyTo(concatenatedArray, offset);
				offset += tempItem.Length;
			}

			return concatenatedArray;
		}

		/// <summary>
		/// Creates an array from the specified delimited string, using the the given delimiter to split it into array elements.
		/// </summary>
		/// <typeparam name="T">The type of the element object in the array.</typeparam>
		/// <param name="delimitedArrayString">Delimited string.</param>
		/// <param name="delimiter">Delimiter of the delimited array string.</param>
		public static T[] CreateArrayFromDelimitedString<T>(string delimitedArrayString, string delimiter)
		{
			// An empty string is rejected with ArgumentNullException as well, not only null.
			if (string.IsNullOrEmpty(delimitedArrayString))
			{
				throw new ArgumentNullException("delimitedArrayString");
			}

			if (string.IsNullOrEmpty(delimiter))
			{
				throw new ArgumentNullException("delimiter");
			}

            // StringSplitOptions.None keeps empty entries, so "1,,2" gives three parts, and
            // converting the empty middle part to int throws FormatException.
            string[] stringArray = delimitedArrayString.Split(new string[] { delimiter }, StringSplitOptions.None);
			
			T[] array = new T[stringArray.Length];
			
			for (int i = 0; i < stringArray.Length; i++)
		  {
				array[i] = (T)Convert.ChangeType(stringArray[i], typeof(T));
			}

			return array;
		}

		#endregion		

		#endregion
	}
}
