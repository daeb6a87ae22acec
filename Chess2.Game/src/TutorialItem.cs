/*
 * One tutorial page: text, optional board position, and optional animation setup.
 */
using System;
using Chess2;

public class TutorialItem
{
  public string Text;
  public string Position;
  public System.Action AddAnims;
}
