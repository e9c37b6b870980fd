/*
 * On a left-button press, casts a ray from the camera through the pointer. If it hits a collider
 * tagged "Slot", it asks the slot handler to spawn that slot's type for the current player. Acts
 * only after Init and while ActiveInput is true.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    [SerializeField] private Camera cam;
    private Ray ray;
    private RaycastHit hit;
    private bool activeInput;
    private bool isInitialized;

    private ScriptHandler scriptHandler;

    public bool ActiveInput
    {
        get => activeInput;
        set => activeInput = value;
    }

    public void Init(ScriptHandler sh)
    {
        scriptHandler = sh;
        isInitialized = true;
    }

    private void Update()
    {
        if (ActiveInput && isInitialized)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (cam != null)
                {
                    ray = cam.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider.CompareTag("Slot"))
                        {
                            // The slot's enum type is passed as its integer value, and the Slot
                            // component must sit on the hit collider's own object.
                            scriptHandler.SlotHandler.SpawnObject((int)hit.collider.GetComponent<Slot>().SlotType, scriptHandler.PlayerHandler.CurrentPlayer);
                        }
                    }
                }
            }
        }
    }
}
