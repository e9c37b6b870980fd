/*
 * Component storing a slot's type and owning player type, set in the inspector or through its
 * properties.
 */
using UnityEngine;

public class Slot : MonoBehaviour
{
    [SerializeField] private ESlotType slotType;
    [SerializeField] private EPlayerType playerType;
    public ESlotType SlotType { get => slotType; set => slotType = value; }
    public EPlayerType PlayerType { get => playerType; set => playerType = value; }
}
