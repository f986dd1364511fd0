// Namespaces that files import with `using` although nothing of them is used; declaring them is enough.
namespace EOA4Lib { }
namespace HSGameEngine { }
namespace ConfigData { }
