// Stands in for the ACL.Sys library, which no registry serves: only the members WhisperCli calls,
// handing on to System.Text.Json.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ACL.Sys
{
  public static class JsonHelper
  {
    public static T Load<T>(string file) where T : new()
    {
      if (!File.Exists(file))
        return new T();

      var options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
      return JsonSerializer.Deserialize<T>(File.ReadAllText(file), options);
    }

    public static void Save<T>(T value, string file, bool indented, bool ignoreNulls, bool camelCase, bool includeFields)
    {
      var options = new JsonSerializerOptions
      {
        WriteIndented = indented,
        DefaultIgnoreCondition = ignoreNulls ? JsonIgnoreCondition.WhenWritingNull : default,
        PropertyNamingPolicy = camelCase ? JsonNamingPolicy.CamelCase : null,
        IncludeFields = includeFields
      };
      File.WriteAllText(file, JsonSerializer.Serialize(value, options));
    }
  }
}
