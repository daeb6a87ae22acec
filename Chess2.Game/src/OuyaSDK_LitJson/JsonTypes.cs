/*
 * Shared types for converting JSON to and from objects: enums for the parser's context and a
 * value's JSON kind, delegate shapes for custom converters and wrapper creation, and a record of a
 * reflected member's type.
 */
using LitJson;

namespace OuyaSDK_LitJson
{
    enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public enum JsonType
    {
        None, Object, Array, String, Int, Long, Single, Double, Boolean
    }

    public delegate IJsonWrapper WrapperFactory();

    struct PropertyMetadata
    {
        public System.Reflection.MemberInfo Info;
        /// <summary>
        /// Tells whether Info is a field rather than a property, so reading or writing it goes
        /// through the matching reflection member kind.
        /// </summary>
        public bool IsField;
        public System.Type Type;
    }
}
