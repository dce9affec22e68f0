/*
 * Controls one cover tile. SetRevealed shows or hides the tile at once through its scale.
 * StartReveal marks the tile uncovered and then shrinks it along the parent's scaleCurve, as a
 * timer falls from 1 to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PictureRevealItem : MonoBehaviour {
   public bool uncovered;

   UI_PictureRevealer parent;

   int     state;
   float   timer;

   private void Awake() {
      state = 0;
   }

   public void SetRevealed(bool revealed) {
      if (revealed) {
         uncovered = true;
         transform.localScale = Vector3.zero;
      } else {
         uncovered = false;
         transform.localScale = Vector3.one;
      }
   }

   public void StartReveal(UI_PictureRevealer _parent) {
      parent = _parent;
      timer = 1f;
      state = 1;
      uncovered = true;
   }

   private void Update() {
      if (state == 1) {
         // The timer falls at revealSpeed per second, so a speed of 2 finishes the reveal in 0.5
         // s.
         timer -= Time.deltaTime * parent.revealSpeed;
         if (timer <= 0) {
            timer = 0;
            state = 2;
         }

         float sc = parent.scaleCurve.Evaluate(timer);
         transform.localScale = new Vector3(sc, sc, sc);
      }

   }
}
