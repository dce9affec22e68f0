/*
 * Drives one stat card in the level-over fan. UI_LevelOver calls SetupfromController, then
 * Arrange, then StartFromController, in that order. Update counts down the card's delay and then
 * asks the controller to pulse the pot. After that it grows the card along appearCurve while
 * moving it from the centre to its place on the arc.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelOverStat : MonoBehaviour {
   [SerializeField] private Sprite[]   imageSprites;

   [SerializeField] private Image         iconImage;
   [SerializeField] private TextMeshProUGUI     textValue;
   [SerializeField] private GameObject    innerGO;

   [SerializeField] private AnimationCurve   appearCurve;
   [SerializeField] private float            appearTimerMax;

   [SerializeField] private AudioPlayer  audioPlayer;

   int state = 0;
   float timer;
   float timer2;
   int orderIndex;

   Vector3 fromPos;
   Vector3 toPos;

   float   fromAng;
   float   toAng;

   private void Awake() {
      state = 0;
   }

   public void Setup(int index) {
      iconImage.sprite = imageSprites[index];
      innerGO.SetActive(false);

      // The pitch rises by 0.05 per card type, so type 5 plays at 1.25. The index must also be a
      // valid slot in imageSprites.
      audioPlayer.SetPitch(1f + (0.05f * index));
      audioPlayer.Play();
   }

   public void SetImageSprite(Sprite spr) {
      iconImage.sprite = spr;
   }

   /// <summary>
   /// For example, with 10° between cards and 3 cards, the first angle is -15, so the cards sit at
   /// -10, 0 and 10 degrees. The +90 puts the middle card straight up, at (0, dealOutRadiusY).
   /// </summary>
   public void Arrange(int index, int total) {
      //cards are arranged in an arc
      UI_LevelOver control = FindObjectOfType<UI_LevelOver>();

      //angle bewteen cards, capped at range
      float angBetweenCards = TNUtils.ScaleToPreLimit(control.degreesPerCard0, control.degreesPerCard1, 0f, 8f, total);

      //get angle
      float firstAngle = -(angBetweenCards * (total))/2f;
      float myAng = firstAngle + (angBetweenCards * index);
      myAng += angBetweenCards / 2f;   //position by middle of item

      float an = (myAng + 90)* Mathf.Deg2Rad;   //+ve Y so it goes towads top
      float x = Mathf.Cos(an) * control.dealOutRadiusX;
      float y = Mathf.Sin(an) * control.dealOutRadiusY;

      //rotation
      float rotAngEnd = ((myAng) * control.rotAngMultiplier);

      // Setting parent keeps the world position, so the local position is reset to the centre
      // straight afterwards.
      transform.parent = control.dealOutCentre.transform;
      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.Euler(0, 0, rotAngEnd);

      fromPos = Vector3.zero;
      toPos = new Vector3(x, y, 0);

      fromAng = 0;
      toAng = rotAngEnd;
   }

   #region Speciifc for controller
   /// <summary>
   /// The delay is the 0-based position times perUnitTime, so the third card with 0.5 s waits 1.0
   /// s. The card is kept at zero scale until its delay runs out.
   /// </summary>
   public float StartFromController(float perUnitTime) {
      innerGO.SetActive(true);
      state = 1;
      timer = orderIndex * perUnitTime;

      transform.localScale = Vector3.zero;

      return timer;
   }

   public void SetupfromController(int index, int amt, int _orderIndex) {
      // Turns the 1-based position into a 0-based one, so the first card starts with no delay.
      orderIndex = _orderIndex - 1;
      Setup(index);
      textValue.text = amt.ToString();
      timer = 0;
      transform.localScale = Vector3.zero;

   }

   #endregion

   /// <summary>
   /// State 1 counts down the delay and state 2 animates the card. State 2 never ends, so the
   /// transform is rewritten every frame.
   /// </summary>
   private void Update() {
      if (state == 1) {
         timer -= Time.deltaTime;
         if (timer <= 0) {
            state = 2;
            timer = 0;
            timer2 = 0;

            //inform the controller to pulse the pot
            UI_LevelOver control = FindObjectOfType<UI_LevelOver>();
            control.PulsePot();

         }
      }

      if (state == 2) {
         timer += Time.deltaTime;
         if (timer >= appearTimerMax) {
            timer = appearTimerMax;
            state = 2;
         }

         // Position and rotation advance at 3 units per second, so they finish in about 0.33 s, no
         // matter what appearTimerMax is.
         timer2 += Time.deltaTime * 3f;
         if (timer2 >= 1f) {
            timer2 = 1f;
         }

         // Maps a timer from 0 to appearTimerMax onto 0 to 1 before sampling the curve.
         float frac = TNUtils.ScaleTo(0, 1, 0, appearTimerMax, timer);
         float evalCurve = appearCurve.Evaluate(frac);
         transform.localScale = new Vector3(evalCurve, evalCurve, evalCurve);

         float frac2 = timer2;

         transform.localPosition = Vector3.Lerp(fromPos, toPos, frac2);

         float ang = TNUtils.ScaleTo(fromAng, toAng, 0, 1, frac2);
         transform.localRotation = Quaternion.Euler(0, 0, ang);
      }
   }
}
