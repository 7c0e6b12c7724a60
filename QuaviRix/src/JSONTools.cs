/*
 * Flattens a JSON text into a list of records, one per scalar or null leaf, in document order.
 * ExtractAllValues parses the text and starts the recursive ExtractValues walk at the root with an
 * empty path and no index. The walk extends the path as it descends and adds every leaf to the one
 * shared list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace QuaviRix
{
    /// <summary>
    /// Path is the concrete path such as "items[2].name", and PathT is the same path with the
    /// innermost array position turned into [*].
    /// </summary>
    public class jxmodel
    {
        public string PathT { get; set; }
        public int? Index { get; set; }
        public string Path { get; set; }
        public object Value { get; set; }
        public JTokenType Type { get; set; }
    }
    public static class JsonTools
    {
        public static List<jxmodel> ExtractAllValues(string jsonString)
        {
            List<jxmodel> values = new List<jxmodel>();
            // Malformed JSON throws here and is not caught, so callers get the parser's exception
            // rather than an empty list.
            JToken root = JToken.Parse(jsonString);
            ExtractValues(root, "", null, values);
            return values;
        }

        private static void ExtractValues(JToken token, string currentPath, int? index, List<jxmodel> values)
        {
            if (token == null)
                return;

            switch (token.Type)
            {
                case JTokenType.Object:
                    foreach (var property in ((JObject)token).Properties())
                    {
                        // Root properties take the bare name and deeper ones are joined with dots,
                        // so {"a":{"b":1}} yields "a.b". Empty objects and arrays add no record.
                        string childPath = string.IsNullOrEmpty(currentPath) ? property.Name : $"{currentPath}.{property.Name}";
                        ExtractValues(property.Value, childPath, index, values);
                    }
                    break;
                case JTokenType.Array:
                    JArray array = (JArray)token;
                    for (int i = 0; i < array.Count; i++)
                    {
                        // The element's position is passed down as index and stays in effect
                        // through nested objects until a deeper array replaces it.
                        ExtractValues(array[i], $"{currentPath}[{i}]", i, values);
                    }
                    break;
                default:
                    object currentValue;
                    switch (token.Type)
                    {
                        case JTokenType.String:
                            currentValue = token.Value<string>();
                            break;
                        case JTokenType.Integer:
                            currentValue = token.Value<long>();
                            break;
                        case JTokenType.Float:
                            currentValue = token.Value<double>();
                            break;
                        case JTokenType.Boolean:
                            currentValue = token.Value<bool>();
                            break;
                        case JTokenType.Date:
                            currentValue = token.Value<DateTime>();
                            break;
                        case JTokenType.Null:
                            currentValue = null;
                            break;
                        default:
                            currentValue = token.ToString();
                            break;
                    }
                    string newPath = currentPath;
                    // For {"items":[{"name":"x"}]}, the path "items[0].name" has index 0 and does
                    // not end in "]", so PathT becomes "items[*].name" with Index 0. A direct
                    // element such as "tags[1]" ends in "]" and takes the else branch.
                    if (index != null && currentPath.Substring(currentPath.Length - 1) != "]")
                    {
                        // Only the innermost array's index, the last one in the path, becomes [*].
                        int at = newPath.LastIndexOf($"[{index}]");
                        newPath = newPath.Substring(0, at) + "[*]" + newPath.Substring(at + $"[{index}]".Length);
                    }
                    else
                    {
                        // Direct array elements and leaves outside any array get a PathT equal to
                        // Path and a null Index.
                        index = default(int?);
                    }
                    values.Add(new jxmodel() { PathT = newPath, Index = index, Path = currentPath, Value = currentValue, Type = token.Type });
                    break;
            }
        }


    }
}
