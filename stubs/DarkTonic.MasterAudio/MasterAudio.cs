// Stand-in for Master Audio (a sound device): src only imports the namespace, so it holds nothing.
namespace DarkTonic.MasterAudio
{
	static class NamespaceOnly { }
}
