// Stand-in for the controller-input kit's InputManager (InControl): the game imports the namespace and calls nothing, so no devices and no members.
namespace InControl
{
    public static class InputManager
    {
    }
}
