using System.Text;

namespace DeviceServiceCpp
{
    public static class StringConverter
    {
        /// <summary>
        /// Turns a zero-terminated native string in the given code page into a C# string; a null
        /// pointer gives "".
        /// </summary>
        public static unsafe string ToCSharpString(sbyte* text, uint codePage)
        {
            if (text == null)
            {
                return string.Empty;
            }
            int length = 0;
            while (text[length] != 0)
            {
                length++;
            }
            return Encoding.GetEncoding((int)codePage).GetString((byte*)text, length);
        }
    }
}
