/*
 * Shows either the opened or the closed gate models by toggling four objects in opposite states;
 * Start applies the inspector opened flag, and OpenGates also records it.
 */
using UnityEngine;

public class Gates : MonoBehaviour
{
    public bool opened = false;
    public GameObject leftGateOpened;
    public GameObject rightGateOpened;
    public GameObject leftGateClosed;
    public GameObject rightGateClosed;
    // Start is called before the first frame update
    void Start()
    {
        openCloseGates(opened);
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OpenGates()
    {
        this.opened = true;
        openCloseGates(true);
    }

    private void openCloseGates(bool open)
    {
        // Closed and opened models are always set to opposite states.
        leftGateClosed.SetActive(!open);
        rightGateClosed.SetActive(!open);
        leftGateOpened.SetActive(open);
        rightGateOpened.SetActive(open);
    }

    public void CloseGates()
    {
        openCloseGates(false);
    }
}
