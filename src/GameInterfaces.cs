/// <summary>
/// Contracts for converting objects to and from strings, versioned saving and loading through a
/// GameFileStream, and filling records from JSON.
/// </summary>
public interface IConverter
{
    string serializeObject(object data);
    T deserializeObject<T>(string value);
}

public interface ISerializeGameFileStream
{
    void Save(GameFileStream gameFilestream, string version);
    void Load(GameFileStream gameFilestream, string version);
}

public interface I_BaseDBF
{
    void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record);
}
