// Stand-in for VacuumShaders Texture Adjustments: src only imports the namespace, so it holds nothing.
namespace VacuumShaders.TextureAdjustments
{
	static class NamespaceOnly { }
}
