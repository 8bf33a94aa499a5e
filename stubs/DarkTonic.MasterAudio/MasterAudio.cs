// Stand-in for the audio kit's MasterAudio (DarkTonic.MasterAudio): the game imports the namespace and calls nothing, so no members.
namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
    }
}
