/*
 * A save file. Layout (little-endian, BinaryWriter): the header object first, always plain, then
 * the body of bools, ints and objects, deflated (SharpZipLib) when the format is Compress. An
 * object is its type name then its fields as JSON, every instance field as a [Serializable] class
 * keeps them; an empty type name is null. The body is gathered in memory and written on Dispose;
 * on reading, Decompress moves from the header to the body.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public class GameFileStream : IDisposable
{
	static JsonSerializerSettings m_JsonSettings = CreateJsonSettings();

	GameFileFormat m_Format;
	FileStream m_File;
	MemoryStream m_Body;
	BinaryWriter m_Writer;
	BinaryReader m_Reader;

	static JsonSerializerSettings CreateJsonSettings()
	{
		JsonSerializerSettings Settings = new JsonSerializerSettings();
		Settings.ContractResolver = new FieldResolver();
		return Settings;
	}

	public static GameFileStream Create(string FileName, GameFileFormat Format)
	{
		GameFileStream Stream = new GameFileStream();
		Stream.m_Format = Format;
		Stream.m_File = new FileStream(FileName, FileMode.Create, FileAccess.Write);
		Stream.m_Body = new MemoryStream();
		Stream.m_Writer = new BinaryWriter(Stream.m_Body);
		return Stream;
	}

	public static GameFileStream Open(string FileName, GameFileFormat Format)
	{
		GameFileStream Stream = new GameFileStream();
		Stream.m_Format = Format;
		Stream.m_File = new FileStream(FileName, FileMode.Open, FileAccess.Read);
		Stream.m_Reader = new BinaryReader(Stream.m_File);
		return Stream;
	}

	public void WriteHeader(SaveHeader Header)
	{
		WriteObject(new BinaryWriter(m_File), Header);
	}

	public void WriteSystemHeader(SystemSaveHeader Header)
	{
		WriteObject(new BinaryWriter(m_File), Header);
	}

	/// <summary>
	/// A file that holds no header (cut short, or no save) gives null, which the readers report as a header error.
	/// </summary>
	public void ReadHeaderData(out object Header)
	{
		try
		{
			Header = ReadObject(m_Reader);
		}
		catch (EndOfStreamException)
		{
			Header = null;
		}
		catch (JsonException)
		{
			Header = null;
		}
	}

	/// <summary>
	/// Reads the rest of the file after the header as the body, inflating it for Compress.
	/// </summary>
	public void Decompress()
	{
		MemoryStream Body = new MemoryStream();
		if (m_Format == GameFileFormat.Compress)
		{
			InflaterInputStream Inflater = new InflaterInputStream(m_File);
			Inflater.IsStreamOwner = false;
			Inflater.CopyTo(Body);
		}
		else
		{
			m_File.CopyTo(Body);
		}
		Body.Position = 0;
		m_Reader = new BinaryReader(Body);
	}

	public bool IsEnd()
	{
		return m_Reader.BaseStream.Position >= m_Reader.BaseStream.Length;
	}

	public void WriteBool(bool Value)
	{
		m_Writer.Write(Value);
	}

	public bool ReadBool()
	{
		return m_Reader.ReadBoolean();
	}

	public void WriteInt(int Value)
	{
		m_Writer.Write(Value);
	}

	public int ReadInt()
	{
		return m_Reader.ReadInt32();
	}

	public void WriteObjData(object Data)
	{
		WriteObject(m_Writer, Data);
	}

	public void ReadObjData(out object Data)
	{
		Data = ReadObject(m_Reader);
	}

	public void Dispose()
	{
		if (m_Writer != null)
		{
			m_Body.Position = 0;
			if (m_Format == GameFileFormat.Compress)
			{
				using (DeflaterOutputStream Deflater = new DeflaterOutputStream(m_File))
				{
					Deflater.IsStreamOwner = false;
					m_Body.CopyTo(Deflater);
				}
			}
			else
			{
				m_Body.CopyTo(m_File);
			}
		}
		m_File.Dispose();
	}

	static void WriteObject(BinaryWriter Writer, object Data)
	{
		Writer.Write(Data == null ? string.Empty : Data.GetType().FullName);
		Writer.Write(Data == null ? string.Empty : JsonConvert.SerializeObject(Data, m_JsonSettings));
	}

	static object ReadObject(BinaryReader Reader)
	{
		string TypeName = Reader.ReadString();
		string Json = Reader.ReadString();
		if (TypeName.Length == 0)
		{
			return null;
		}
		return JsonConvert.DeserializeObject(Json, typeof(GameFileStream).Assembly.GetType(TypeName), m_JsonSettings);
	}

	/// <summary>
	/// Every instance field but [NonSerialized] ones, no properties, and objects made without a
	/// constructor when they lack a parameterless one.
	/// </summary>
	class FieldResolver : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type ObjectType)
		{
			List<MemberInfo> Members = new List<MemberInfo>();
			for (Type t = ObjectType; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo Field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Field.IsNotSerialized)
					{
						Members.Add(Field);
					}
				}
			}
			return Members;
		}

		protected override JsonProperty CreateProperty(MemberInfo Member, MemberSerialization Serialization)
		{
			JsonProperty Property = base.CreateProperty(Member, Serialization);
			Property.Readable = true;
			Property.Writable = true;
			return Property;
		}

		protected override JsonObjectContract CreateObjectContract(Type ObjectType)
		{
			JsonObjectContract Contract = base.CreateObjectContract(ObjectType);
			if (Contract.DefaultCreator == null)
			{
				Contract.DefaultCreator = new UninitializedCreator(ObjectType).Create;
				Contract.CreatorParameters.Clear();
				Contract.OverrideCreator = null;
			}
			return Contract;
		}
	}

	/// <summary>
	/// Makes an object of the type without running a constructor.
	/// </summary>
	class UninitializedCreator
	{
		Type m_Type;

		public UninitializedCreator(Type ObjectType)
		{
			m_Type = ObjectType;
		}

		public object Create()
		{
			return RuntimeHelpers.GetUninitializedObject(m_Type);
		}
	}
}
