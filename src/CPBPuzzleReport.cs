/*
 * Holds one puzzle's statistics as public fields, which JsonUtility.ToJson writes under the same
 * names.
 */
using UnityEngine;

public class CPBPuzzleReport
{
    public string PID;
    public float completion_rate;
    public float skip_rate;
    public float time_out_rate;
    public float time_visible;
    public float score_delta;
    public float wrong_moves;
    public float hints_used;
    public int report_count;



}
