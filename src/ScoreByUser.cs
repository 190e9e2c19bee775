// A row of a score list (Score.data); nothing reads one (the ranking shows ScoresWeekly rows).
public class ScoreByUser
{
}
