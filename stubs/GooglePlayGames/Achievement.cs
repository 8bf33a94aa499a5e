// Stand-in for the games-service plugin's Achievement (GooglePlayGames.BasicApi): an achievement's id and current steps.
namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public Achievement(string _id, int _currentSteps)
        {
            Id = _id;
            CurrentSteps = _currentSteps;
        }

        public string Id { get; private set; }
        public int CurrentSteps { get; private set; }
    }
}
