/*
 * Declares internal metadata types and delegate signatures for JSON mapping: exporters write an
 * object to a JsonWriter, and importers turn one input value into another.
 */
using System;
using System.Reflection;


namespace LitJson
{
    [SLua.CustomLuaClass]
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    [SLua.CustomLuaClass]
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        /// <summary>
        /// Tells whether Info is a field rather than a property.
        /// </summary>
        public bool IsField;
        public Type Type;
    }

    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();
}
