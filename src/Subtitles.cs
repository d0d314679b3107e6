/*
 * Animation events call SetText with an index into subtitles, and that entry is passed through
 * Loc.Str before it reaches the text mesh.
 */
using UnityEngine;
 
/** Component used by our animations to change the textual subtitles for comics.
    Simply calls Loc.Str with the index on our subtitles string array. */
public class Subtitles : MonoBehaviour
{
    /// Array of subtitles.
    public string[] subtitles;
    /// Text mesh component that is controlled by this component.
    public TextMesh textMesh;
	
    /// Change the subtitle, indexes come from animation events.
    private void SetText(int index)
    {
        textMesh.text = Loc.Str(subtitles[index]);
    }
}
