/*
 * Lets the user crop a gallery photo with four draggable corner markers, apply a mask sprite and a
 * background colour, and save the composed result as a 256x256 PNG. InitScreen creates a render
 * texture for a dedicated camera and shows it live, wires the buttons and corners, and then syncs
 * the marker fields, splitter lines and UVs. While a corner is dragged, daubImage shows the whole
 * picked texture with its uvRect narrowed to the marker rectangle. When the drag ends,
 * CreatePickedImage copies that rectangle into its own texture and resets the UVs. OKPressed
 * renders the camera once, reads the pixels back and writes the PNG to the dauber path taken from
 * GameVars.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop_ImageSelector : UI_Screen_Base
{
    [SerializeField] private RawImage testResultImage;
    
    [SerializeField] private GameObject maskHolder;
    [SerializeField] private RawImage wholeThingRawImage;
    [SerializeField] private Camera renderTextureCamera;
    [SerializeField] private Texture2D editorTestTexture;
    [SerializeField] private Sprite[] maskSprites;
    [SerializeField] private Image maskImage;
    [SerializeField] private Button buttonOK;
    [SerializeField] private Button buttonCancel;
    [SerializeField] private Button buttonPickImage;
    [SerializeField] private RawImage photoImage;
    [SerializeField] private RawImage daubImage;
    [SerializeField] private Image daubBackgroundImage;

    [SerializeField] private Pop_ImageSelector_MaskButton[] maskButtons;
    [SerializeField] private Pop_ImageSelector_BaseButton[] baseButtons;
    
    [SerializeField] private Pop_ImageSelectorCorner[] cornerMarkers;
    [SerializeField] private RectTransform[] splitterLines;

    /// <summary>
    /// The whole gallery image. It stays null until a gallery pick returns a texture, and
    /// CreatePickedImage does nothing while it is null.
    /// </summary>
    private Texture2D pickedTexture;
    /// <summary>
    /// Holds the cropped copy. CreatePickedImage destroys and replaces it on each crop.
    /// </summary>
    private Texture2D newTexture;
    /// <summary>
    /// Crop rectangle in 0..1 texture space. It starts as the full (0,0)-(1,1) range until
    /// GetMarkerPositions reads the corners.
    /// </summary>
    private float markerPosX0;
    private float markerPosY0;
    private float markerPosX1 = 1f;
    private float markerPosY1 = 1f;
    /// <summary>
    /// Slider value in 0..1, passed through TNUtils.ScaleTo to get the mask holder's uniform scale.
    /// </summary>
    private float imageScale = 0.5f;
    
    private RenderTexture renderTexture;

    private int currentBaseIndex;
    private int currentMaskIndex;

    public void ScaleSliderChanged(float value)
    {
        imageScale = value;
        UpdateImageScale();   
    }

    private void UpdateImageScale()
    {
        float scale = TNUtils.ScaleTo(0.5f, 1f, 0f,1f,imageScale);
        // Only x and y are scaled; z stays 1.
        maskHolder.transform.localScale = new Vector3(scale, scale, 1f);
    }

    public override void InitScreen()
    {
        base.InitScreenBase();

        // 256x256 with a 24-bit depth buffer, the same size OKPressed reads back.
        renderTexture = new RenderTexture(256,256,24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        renderTextureCamera.targetTexture = renderTexture;
        wholeThingRawImage.texture = renderTexture;

        // This slot index selects the file path OKPressed writes to.
        if(!GameVars.hasComeFromUI)
            GameVars.bingo.saveState.usingMyDauberIndex = 0;

        imageScale = 0.5f;
        
        UIHelper.AddButton(buttonCancel, CancelPressed);
        UIHelper.AddButton(buttonOK, OKPressed);
        UIHelper.AddButton(buttonPickImage, PickImagePressed);

        // Exactly four corners are expected. The index given here is what MoveCornerMarker
        // switches on.
        for (int a = 0; a < 4; a++)
        {
            cornerMarkers[a].InitFromController(a, MoveCornerMarker, StartMoveMarker, EndMoveMarker);
        }

        for (int a = 0; a < maskButtons.Length; a++)
        {
            // Buttons and sprites are paired by position, so maskSprites needs at least as many
            // entries as maskButtons.
            maskButtons[a].maskImage.sprite = maskSprites[a];
            maskButtons[a].index = a;
            UIHelper.AddButton(maskButtons[a].button, MaskPressed);
        }

        for (int a = 0; a < baseButtons.Length; a++)
        {
            baseButtons[a].index = a;
            UIHelper.AddButton(baseButtons[a].button, BasePressed);
        }
        
        AutoPlayer.ScreenHasLoaded(this);
        TNAnalytics.LogScreen(name);
        
        // GetMarkerPositions must run before the splitter lines and UVs, which read the marker
        // fields or corners it syncs.
        UpdateImageScale();
        GetMarkerPositions();
        UpdateSplitterLines();
        SetTextureUVs();
        
    }

    /// <summary>
    /// Copies the button's colour to the background, then re-crops so the preview shows the cropped
    /// texture again.
    /// </summary>
    private void BasePressed(GameObject go)
    {
        Pop_ImageSelector_BaseButton baseButton = go.GetComponent<Pop_ImageSelector_BaseButton>();
        currentBaseIndex = baseButton.index;
        daubBackgroundImage.color = baseButton.image.color;
        CreatePickedImage();
    }

    private void MaskPressed(GameObject go)
    {
        Pop_ImageSelector_MaskButton maskButton = go.GetComponent<Pop_ImageSelector_MaskButton>();
        currentMaskIndex = maskButton.index;
        maskImage.sprite = maskSprites[currentMaskIndex];
        CreatePickedImage();
    }

    /// <summary>
    /// Keeps the four corners a rectangle. Corners 0 and 2 share X, and so do 1 and 3; corners 0
    /// and 1 share Y, and so do 2 and 3. For example, dragging corner 0 to x=40 moves corner 2 to
    /// x=40 and corner 1 to corner 0's y. The neighbours' setters fire no callbacks, so this does
    /// not recurse.
    /// </summary>
    private void MoveCornerMarker(Pop_ImageSelectorCorner corner)
    {
        if (corner.index == 0)
        {
            cornerMarkers[2].SetFromX(corner);
            cornerMarkers[1].SetFromY(corner);
        }
        if (corner.index == 1)
        {
            cornerMarkers[3].SetFromX(corner);
            cornerMarkers[0].SetFromY(corner);
        }
        if (corner.index == 2)
        {
            cornerMarkers[0].SetFromX(corner);
            cornerMarkers[3].SetFromY(corner);
        }
        if (corner.index == 3)
        {
            cornerMarkers[1].SetFromX(corner);
            cornerMarkers[2].SetFromY(corner);
        }
        
        GetMarkerPositions();
        UpdateSplitterLines();
        SetTextureUVs();
    }
    
    /// <summary>
    /// Corner 0 supplies the left X and the upper Y, and corner 3 supplies the right X and the
    /// lower Y.
    /// </summary>
    private void GetMarkerPositions()
    {
        markerPosX0 = cornerMarkers[0].normalizedPos.x;
        markerPosX1 = cornerMarkers[3].normalizedPos.x;
        
        markerPosY1 = cornerMarkers[0].normalizedPos.y;
        markerPosY0 = cornerMarkers[3].normalizedPos.y;
    }

    private void UpdateSplitterLines()
    {
        // The two horizontal lines follow the Y of corners 0 and 2; the two vertical lines follow
        // the X of corners 0 and 1.
        splitterLines[0].localPosition = new Vector3(0, cornerMarkers[0].posInParent.y, 0);
        splitterLines[1].localPosition = new Vector3(0, cornerMarkers[2].posInParent.y, 0);
        splitterLines[2].localPosition = new Vector3(cornerMarkers[0].posInParent.x, 0, 0);
        splitterLines[3].localPosition = new Vector3(cornerMarkers[1].posInParent.x, 0, 0);
    }

    /// <summary>
    /// Swaps back to the full picked texture and crops through UVs, so the drag previews live
    /// without allocating a texture each frame.
    /// </summary>
    private void StartMoveMarker()
    {
        daubImage.texture = pickedTexture;
        SetTextureUVs();
    }

    private void EndMoveMarker()
    {
        CreatePickedImage();
    }

    /// <summary>
    /// Example: a 1000x800 image with X0=0.1, X1=0.6, Y0=0.25 and Y1=0.75 gives x=100, y=200, w=500
    /// and h=400. Max(1) keeps at least one pixel when the markers meet.
    /// </summary>
    private void CreatePickedImage()
    {
        if(pickedTexture == null)
            return;

        // the picked image inside the corner markers
        int x = Mathf.RoundToInt(markerPosX0 * pickedTexture.width);
        int y = Mathf.RoundToInt(markerPosY0 * pickedTexture.height);
        int w = Mathf.Max(1, Mathf.RoundToInt(markerPosX1 * pickedTexture.width) - x);
        int h = Mathf.Max(1, Mathf.RoundToInt(markerPosY1 * pickedTexture.height) - y);

        // Frees the previous crop before replacing it, so repeated crops do not pile up textures.
        Destroy(newTexture);
        newTexture = new Texture2D(w, h, TextureFormat.RGBA32, false);
        // GetPixels needs a readable source and a block inside its bounds. Apply uploads the
        // copied pixels to the GPU.
        newTexture.SetPixels(pickedTexture.GetPixels(x, y, w, h));
        newTexture.Apply();

        daubImage.texture = newTexture;
        // The new texture already holds only the crop, so the full UV range is right.
        ResetTextureUVs();
    }
    
    private void CancelPressed()
    {
        GlobalUIController.PopScreen(0.3f);
    }

    private void OKPressed()
    {
        // SET a size for the screenshot
        int resWidth = 256;
        int resHeight = 256;

        // Matches the render texture's 256x256 size.
        newTexture = new Texture2D(resWidth, resHeight, TextureFormat.RGBA32, false);
        renderTextureCamera.Render();
        // ReadPixels reads from the active render texture, so this must be set after Render and
        // before the read.
        RenderTexture.active = renderTexture;
        newTexture.ReadPixels(new Rect(0, 0, newTexture.width, newTexture.height), 0, 0);
        newTexture.Apply();

        // Encode texture into PNG
        byte[] bytes = newTexture.EncodeToPNG();
        string path = GameVars.GetMyDauberFullPath(GameVars.bingo.saveState.usingMyDauberIndex);
        Debug.Log("Saving My Dauber: " + path);
        // Overwrites any existing file at this slot's path.
        System.IO.File.WriteAllBytes(path, bytes);
        
        // Set only after the write; if WriteAllBytes throws, the flag is not set and the screen
        // stays open.
        GameVars.bingo.saveState.usingMyDauber = true;

        GlobalUIController.PopScreen(0.3f);
    }

    private void PickImagePressed()
    {
        LukeWaffel.AndroidGallery.AndroidGallery.Instance.OpenGallery(OpenGalleryCallback);
    }

    private void OpenGalleryCallback()
    {
        // The texture is fetched only when the gallery reports completion.
        SelectTexture((Texture2D)LukeWaffel.AndroidGallery.AndroidGallery.Instance.GetTexture());
    }

    /// <summary>
    /// Shows the whole photo and a UV-cropped preview but makes no cropped copy yet; that happens
    /// on a base or mask press or at the end of a drag. A null argument still clears pickedTexture
    /// but leaves the displays unchanged.
    /// </summary>
    private void SelectTexture(Texture2D t)
    {
        pickedTexture = t;
        
        if (pickedTexture != null)
        {
            photoImage.texture = pickedTexture;
            
            daubImage.texture = pickedTexture;
            SetTextureUVs();
        }
    }
    
    /// <summary>
    /// Example: X0=0.1, X1=0.6, Y0=0.25 and Y1=0.75 give Rect(0.1, 0.25, 0.5, 0.5).
    /// </summary>
    private void SetTextureUVs()
    {
        float minY = markerPosY0;
        float maxY = markerPosY1;

        daubImage.uvRect = new Rect(markerPosX0, minY, markerPosX1 - markerPosX0, maxY - minY);
    }

    private void ResetTextureUVs()
    {
        daubImage.uvRect = new Rect(0, 0, 1, 1);
    }
}
