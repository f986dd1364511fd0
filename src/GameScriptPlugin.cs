/*
 * Game script plug-ins. EOAJsonConverter is the record converter of GameDataDB: one JSON object
 * (one table line) to a row and back, with Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;

public class GameScriptPlugin
{
	public class EOAJsonConverter : IConverter
	{
		public string serializeObject(object data)
		{
			return JsonConvert.SerializeObject(data);
		}

		public T deserializeObject<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value);
		}
	}
}
