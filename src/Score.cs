/*
 * A JSON container for a list of per-user scores.
 */
using UnityEngine;
using System.Collections.Generic;

public class Score {
    public List<ScoreByUser> data { get; set; }
}
