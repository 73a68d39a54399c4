using System.Text.RegularExpressions;

namespace Peldabex.Util
{
    public static class Verify
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

        public static bool IsEmail(string text)
        {
            return text != null && EmailPattern.IsMatch(text);
        }
    }
}
