/*
 * Builds a grid of cover tiles over a level picture and sets the order in which they uncover.
 * SetupPic picks grid dimensions whose area matches the piece count, replaces the old tiles and
 * sizes the cells. SetImage loads the picture asynchronously. SetInitialReveals uncovers the first
 * N tiles of an order shuffled from a seed built from the zone and the picture, so a given picture
 * always reveals the same tiles first.
 */
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_PictureRevealBox : MonoBehaviour {
   [SerializeField]
   [Group("Links")]
   private RawImage    pictureImage;
   [SerializeField]
   [Group("Links")]
   private GridLayoutGroup itemHolderGridLayout;
   [SerializeField]
   [Group("Grid")]
   private int         maxPixelW;
   [SerializeField]
   [Group("Grid")]
   private int         maxPixelH;
   [SerializeField]
   [Group("Links")]
   private UI_PictureRevealItem itemPrefab;

   [SerializeField]
   [Group("Settings")]
   public float      perImageTime;
   [SerializeField]
   [Group("Settings")]
   public float      revealSpeed;
   [SerializeField]
   [Group("Settings")]
   public AnimationCurve   scaleCurve;

   List<UI_PictureRevealItem> items;
   int pictureIndex;

   /// <summary>
   /// Returns the first listed size whose x times y equals the piece count. For 12 pieces, that is
   /// 3x4 or 4x3, whichever comes first. If nothing matches, it returns (0, 0), and then no tiles
   /// are created.
   /// </summary>
   IntVector2 GetDimensionsFromSize(int size) {
      List<IntVector2> list = GlobalDatabase.GetAsset().pictureRevealSizes;
      foreach (IntVector2 iv2 in list) {
         int b = iv2.x * iv2.y;
         if (b == size) {
            return iv2;
         }
      }
      return new IntVector2(0, 0);
   }

   public void SetInitialReveals(int numRevealed) {
      List<UI_PictureRevealItem> list = GetItemsOrder();

      for (int i = 0; i < list.Count; i++) {
         UI_PictureRevealItem g = list[i];
         // With 3 revealed out of 12, the first three tiles in the shuffled order are hidden at
         // scale 0, and the rest stay covering the picture.
         g.SetRevealed(i < numRevealed);
      }
   }

   public void SetImage() {
      string filename = GameVars.bingoImagesFolder +
         GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex].fileNames[pictureIndex];
      // The texture is set in the load callback, so the picture can appear some time after this
      // call returns.
      ImageLoader.Inst().LoadJpeg(filename, (Texture2D t) => {
         pictureImage.texture = t;
      });
   }

   public void SetupPic( int _pictureIndex, int amtNeeded) {
      pictureIndex = _pictureIndex;

      IntVector2 iv2 = GetDimensionsFromSize(amtNeeded);

      //destroy old items
      UI_PictureRevealItem[] oldItems = itemHolderGridLayout.gameObject.GetComponentsInChildren<UI_PictureRevealItem>();
      foreach (UI_PictureRevealItem g in oldItems) {
         Destroy(g.gameObject);
      }

      //create items - sort out proper sizing and layout
      items = new List<UI_PictureRevealItem>();

      int xAmt = iv2.x;
      int yAmt = iv2.y;

      itemHolderGridLayout.constraintCount = xAmt;
      itemHolderGridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;

      // The grid is split evenly across the maximum area; for example, 600 pixels over 3 columns
      // gives cells 200 pixels wide.
      float cellW = (float)maxPixelW / xAmt;
      float cellH = (float)maxPixelH / yAmt;

      itemHolderGridLayout.cellSize = new Vector2(cellW, cellH);

      for (int yy = 0; yy < yAmt; yy++) {
         for (int xx = 0; xx < xAmt; xx++) {
            UI_PictureRevealItem i = Instantiate(itemPrefab);
            i.transform.parent = itemHolderGridLayout.gameObject.transform;
            i.transform.localScale = Vector3.one;
            items.Add(i);
         }
      }
   }

   public List<UI_PictureRevealItem> GetItemsOrder() {
      List<UI_PictureRevealItem> copy = new List<UI_PictureRevealItem>();
      if (items == null) {
         return copy;
      }
      for (int i = 0; i < items.Count; i++) {
         //seeded order, sine static items are kept in a list
         copy.Add(items[i]);
      }

      // For example, zone 2 and picture 5 give seed 2003. Each zone and picture pair gets its own
      // repeatable shuffle, and the list of items itself stays in grid order.
      int seed = GameVars.bingo.saveState.zoneIndex * 999 + pictureIndex;
      TNSeededRandom r = new TNSeededRandom(seed);
      TNUtils.Shuffle(r, copy, 1000);
      return copy;
   }
}
