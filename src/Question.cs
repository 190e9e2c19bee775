/*
 * A data holder for one quiz question, with a ToString that writes the id, category, answer index,
 * text and four options on separate lines.
 */
using System.Collections.Generic;

public class Question
{
    public Question()
    {

    }

    public string QuestionId { get; set; }
    public int CategoryId { get; set; }
    public int CorrectOption { get; set; }
    public string QuestionText { get; set; }
    public List<string> Options { get; set; }

    public override string ToString()
    {
        // Expects at least four options; fewer would throw when indexing.
        return string.Format("{0},{1},{2}\n{3}\n{4}\n{5}\n{6}\n{7}", QuestionId, CategoryId, CorrectOption, QuestionText, Options[0], Options[1], Options[2], Options[3]);
    }
}
