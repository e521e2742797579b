/*
 * Converts objects to and from text as JSON through Newtonsoft or as XML through XmlSerializer,
 * from one Singleton instance. The JSON settings are filled in Awake, so JSON calls made before
 * Awake runs use plain settings without the Vector2 and Vector3 converters. Output in both formats
 * passes through the Cleanup extension, and XML input is cleaned the same way before parsing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System;
using System.IO;
using Assets.Scripts.General;
using Assets.Scripts.Helpers.Extensions;
using Newtonsoft.Json;

namespace assets.Scripts.Helpers
{
	public class SerializationHelper : Singleton<SerializationHelper>
	{
		private JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

		private void Awake()
		{
			// Ignore drops a member that would loop back to an object already being written,
			// instead of throwing.
			jsonSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
			// Auto writes a type name only where the runtime type differs from the declared type,
			// so derived objects read back as their own type.
			jsonSettings.TypeNameHandling = TypeNameHandling.Auto;
			jsonSettings.Converters = new List<JsonConverter> { new Vector2Converter(), new Vector3Converter() };
		}

		public string Serialize(object obj, Type type)
		{
			var jsonString = JsonConvert.SerializeObject(obj, Formatting.Indented, jsonSettings);
			return jsonString.Cleanup();
		}

		public object Deserialize(string objectData, Type type)
		{
			return JsonConvert.DeserializeObject(objectData, type, jsonSettings);
		}

		public string SerializeXML(object obj, Type type)
		{
			var serializer = new XmlSerializer(type);

			using (var stringWriter = new StringWriter())
			{
				serializer.Serialize(stringWriter, obj);
				var xmlString = stringWriter.ToString();
				return xmlString.Cleanup();
			}
		}

		public object DeserializeXML(string objectData, Type type)
		{
			object result = null;
			var serializer = new XmlSerializer(type);
			// Cleanup runs on the input too, so text produced by SerializeXML goes through the
			// same treatment in both directions.
			using (TextReader reader = new StringReader(objectData.Cleanup()))
			{
				result = serializer.Deserialize(reader);
			}
			return result;
		}
	}
}
