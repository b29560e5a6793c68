// namespaces that the ranking, shop and review files name in their usings
namespace CommonStartUp { }
namespace Global { }
