/*
 * Holds the payout line boxes shown in a slot machine payout table.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Slots_PayoutBox : MonoBehaviour
{
  [SerializeField]
  public Slots_PayoutLineBox[] lineBoxes;
}
