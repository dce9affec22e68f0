// Stand-in for TextMesh Pro: text components that hold their text, colour and font material; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected Material m_sharedMaterial;
		Material m_fontMaterial;

		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
		public virtual Material fontSharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; m_fontMaterial = null; } }
		// the material of this text alone, once one has been given; else the shared one
		public virtual Material fontMaterial { get { return m_fontMaterial ?? m_sharedMaterial; } set { m_fontMaterial = value; } }

		/// <summary>
		/// Does nothing here; TextMesh Pro rebuilds the text mesh.
		/// </summary>
		public virtual void ForceMeshUpdate() { }
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public static class ShaderUtilities
	{
		public static readonly int ID_GlowPower = Shader.PropertyToID("_GlowPower");
	}
}
