using UnityEngine;
using TMPro;
using AdvancedInspector;

public class TextSanitizerTest : MonoBehaviour
{
  [SerializeField]
  string testText;

  [SerializeField]
  TextMeshProUGUI text;

  // Start is called before the first frame update
  void Start()
  {
    
  }

  // Update is called once per frame
  void Update()
  {
    
  }

  /// <summary>
  /// An inspector action to preview the output of GameVars.SanitizeString. ForceMeshUpdate shows
  /// the result without waiting for a frame.
  /// </summary>
  [AdvancedInspector.Inspect]
  void TestIt()
  {
    text.text = GameVars.SanitizeString(testText);
    text.ForceMeshUpdate();
  }
}
