/*
 * Shows a literal text string on screen at once through a single native game function call.
 */
using GTA;
using GTA.Native;

namespace Simple_Mission
{
    static class GTAWrapper
    {

        public static void PrintRawText(string text, int duration)
        {
            Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", "STRING", text, duration, 1);
        }
    }
}
