// Stand-in for UnityEngine.Networking: src only imports the namespace, so it holds nothing.
namespace UnityEngine.Networking
{
	static class NamespaceOnly { }
}
