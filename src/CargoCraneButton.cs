//
// A button for the cargo crane machine.
//
public class CargoCraneButton : NiceButton
{
    //
    // Show the nice button which will make the cargo crane machine able to press the button.
    //
    public void showButton()
    {
        // Only swaps the face when it differs, since setButtonFace instantiates a new face and
        // destroys the old one on every call.
        if (getButtonFace() != "CargoCraneButtonNew")
            setButtonFace("CargoCraneButtonNew");
        
        show(0);
    }

    //
    // Passes the button press message to the cargo crane attached to this button.
    //
    public override void buttonReleased()
    {
        // Requires a CargoCrane on the parent object; a button placed elsewhere fails on release.
        transform.parent.GetComponent<CargoCrane>().craneButtonPressed();
    }
}
