/*
 * A titled group of tutorial pages; the title also names narration clips.
 */
using System.Collections.Generic;
using Chess2;

public class TutorialSection
{
  public string Title;
  public List<TutorialItem> Items;
}
