/*
 * Extension check for whether a string holds a JSON object or array.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace companion_xamarin.Helpers
{
    public static class JsonHelper
    {
        public static bool IsJson(this string input)
        {

            try
            {
                input = input.Trim();

                // && binds before ||, so this means braces at both ends or brackets at both ends;
                // a bare value such as 42 parses but still returns false.
                bool isJsonFormat = input.StartsWith("{") && input.EndsWith("}") || input.StartsWith("[") && input.EndsWith("]");

                // Malformed text throws here and returns false; null input throws at Trim and also
                // returns false.
                JToken.Parse(input);

                return isJsonFormat;
            }
            catch (JsonReaderException jex)
            {
                //Exception in parsing json

                App.DebugPrint(jex.Message);
                return false;
            }
            catch (Exception ex) //some other exception
            {
                App.DebugPrint(ex.Message);
                return false;
            }
        }
    }
}
