using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace WeltaVan
{
	public static class Serialize
	{
		static XmlWriterSettings xmlSettings = new XmlWriterSettings
		{
			Encoding = new UnicodeEncoding(false, false), // no BOM in a .NET string
			Indent = false,
			OmitXmlDeclaration = true
		};

		public static string ToXml<T>(this T obj)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));

			using (StringWriter sw = new StringWriter())
			{
				using (XmlWriter xw = XmlWriter.Create(sw, xmlSettings))
				{
					serializer.Serialize(xw, obj);
				}
				return sw.ToString();
			}
		}

		public static T FromXML<T>(this String obj)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));

			using(StringReader sr = new StringReader(obj))
			{
				using(XmlReader xr = XmlReader.Create(sr))
				{
					return (T)serializer.Deserialize(xr);
				}
			}
		}

		public static byte[] ToBytes<T>(this T obj)
		{
			BinaryFormatter bf = new BinaryFormatter();

			using(MemoryStream ms = new MemoryStream())
			{
				bf.Serialize(ms, obj);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Bytes from storage or the network may name only the project's own types and the plain
		/// values, arrays and lists they hold; any other type is refused before it is built.
		/// </summary>
		class KnownTypes : SerializationBinder
		{
			static readonly Type[] Plain = { typeof(string), typeof(decimal), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(List<>), typeof(Nullable<>) };

			public override Type BindToType(string assemblyName, string typeName)
			{
				var type = Type.GetType(typeName + ", " + assemblyName, true);
				if (!Known(type))
					throw new SerializationException("Type not allowed: " + type);
				return type;
			}

			static bool Known(Type type)
			{
				if (type.IsArray)
					return Known(type.GetElementType());
				if (type.IsGenericType && !type.IsGenericTypeDefinition)
					return Known(type.GetGenericTypeDefinition()) && Array.TrueForAll(type.GetGenericArguments(), Known);
				var assembly = type.Assembly.GetName().Name;
				return assembly.StartsWith("Chess2") || assembly.StartsWith("WeltaVan") || type.IsPrimitive || type.IsEnum || Array.IndexOf(Plain, type) >= 0;
			}
		}

		public static T To<T>(this byte[] obj)
		{
			BinaryFormatter bf = new BinaryFormatter { Binder = new KnownTypes() };

			using(MemoryStream ms = new MemoryStream(obj))
			{
				return (T)(bf.Deserialize(ms));
			}
		}

		/// <summary>
		/// This extension is so that we can serialize null lists, and save them as empty.
		/// Call MyList.To(new List<T>()) to get an empty list if MyList is null.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="empty">Empty.</param>
		public static T To<T>(this byte[] obj, T empty)
		{
			if (obj != null) 
			{
				return obj.To<T>();
			}

			return empty;
		}

		public static string To64<T>(this T obj)
		{
			return Convert.ToBase64String(obj.ToBytes<T>());
		}

		public static T From64 <T>(string obj)
		{
			return Convert.FromBase64String(obj).To<T>();
		}
	}
}
