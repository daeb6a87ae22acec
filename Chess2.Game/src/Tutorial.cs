/*
 * Shows a paged tutorial of sections and items and tracks the current and previous indices. When
 * the screen is added, SetPage renders the current page, sets the controller actions for next,
 * previous and exit, and schedules narration. SetPage then calls RunAnims, which rebuilds the
 * board from the item's position and loops its animations through Tutorials.Scheduler. ClosePage
 * tears down the shared Tutorials board state and AnimationParent; it runs on each rebuild and
 * again when the screen is removed, which also restores audio volumes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using WeltaVan;
using Chess2;

public partial class Tutorial : GameScreen
{
  public Tutorial()
  {
    Parent = GameObject.Find("Menus").transform.Child("Tutorial.psd").Child("Tutorial").gameObject;

    AddComposition(new RevealerScreen(Parent.transform));
    AddComposition(new ContextScreen());

    Page = new PageView(Parent);

    SpokenWords = Parent.gameObject.AddComponent<AudioSource>();

    if (Platforms.Current == Platforms.Ouya)
    {
      // The controller OUYA_controller is also needed in this tutorial page,
      // Therefore we 'reuse' it from the 'StudyMenu' OUYA_controller, the controller
      // in this object is destroyed!
      OuyaController = ReplaceView.Replace(
        Parent.transform.Child("OUYA_controller").gameObject,
        MenuSceneScript.Envelope.Side.Parent.Child("StudyMenu").Child("OUYA_controller").gameObject,
        true).renderer;
    }
    
    // View
    GameObject view = ReplaceView.Replace(Parent.transform.Child("MagestiesCourtBG").gameObject, MenuSceneScript.Envelope.Side.Parent.Child("MagestiesCourtBG").gameObject, true);
    Transform targetButton = view.transform.Child("WeltaVan.Button");
    targetButton.RequiredComponent<VelrotoObjectUpdater>().obj = new VelrotoWrapper(targetButton.gameObject);
    view.transform.Child("WeltaVan.Button").gameObject.Destroy(true);   // Remove leftover WeltaVan.Button!

    AddComposition(new BackButton(Parent.transform, view.transform));

    // Static, so other code can reach it; OnActive shifts it 1200 units along x and OnInactive
    // returns it to the origin.
    PlayerViewParent = GameObject.Find("PlayerViews.psd").transform;

    var eventScreen = new EventScreen();
    AddComposition(eventScreen);

    SetupButtonPage(eventScreen, Controls.Select, "Next");
    SetupButtonPage(eventScreen, Controls.Other, "Prev");
  }

  #region Push State
  public void Push()
  {
	GameScreens.BackgroundRevealer.Reveal(this, new Vector2(4.5f, 0.7f), Chess2.Color.Light, 1.1f);
  }
  #endregion

  #region GameScreen overrides
  protected override void OnActive()
  {
    base.OnActive();
    PlayerViewParent.transform.localPosition = new Vector3(1200, 0, 0);
  }

  protected override void OnInactive()
  {
    base.OnInactive();
    PlayerViewParent.transform.localPosition = new Vector3(0, 0, 0);
  }

  protected override void OnAdded()
  {
    base.OnAdded();

    // Music and effects are turned down while the tutorial is open; OnRemoved restores them to 100
    // and 1.
    GameObject.Find("Music").RequiredComponent<Jukebox>().volume = 15;
    WeltaVan.Sound.Volume = 0.3f;

    // On the first show, both index pairs are 0, so newPage is false and no page-turn sound plays;
    // the indices persist on this instance, so reopening resumes on the last page shown.
    SetPage();
  }

  protected override void OnRemoved()
  {
    base.OnRemoved();
    ClosePage();

    GameObject.Find("Music").RequiredComponent<Jukebox>().volume = 100;
    WeltaVan.Sound.Volume = 1f;
    SpokenWords.Stop();
  }
  #endregion

  // Hacky function to close the open view on the board,
  // this library can definitively be improved!
  private void ClosePage()
  {
    // The callback is swapped for a no-op before it is invoked, so each assigned close action runs
    // at most once.
    var temp = Tutorials.ClosePage;
    Tutorials.ClosePage = () => { };
    temp();

    ResetBoardView();
    if (AnimationParent != null)
      AnimationParent.Destroy();
  }

  private void SetPage()
  {
    // RunAnims clears this after the first full animation pass of a page.
    PlayingFirst = true;
    // Compares against the last page shown; re-rendering the same page (item 2 of section 1 twice)
    // yields false.
    bool newPage = CurrentTutorialItemI != PreviousTutorialItemI || CurrentTutorialSectionI != PreviousTutorialSectionI;
    PreviousTutorialSectionI = CurrentTutorialSectionI;
    PreviousTutorialItemI = CurrentTutorialItemI;

    TutorialSection section = AllTutorials[CurrentTutorialSectionI];
    TutorialItem item = section.Items[CurrentTutorialItemI];

    bool completed = false;
    // True only on the final item of the final section, e.g. section 2 item 3 when there are 3
    // sections and the last has 4 items.
    if (CurrentTutorialSectionI == AllTutorials.Count - 1 && CurrentTutorialItemI == section.Items.Count - 1)
      completed = true;

    // ANALYTICS
    new Analytic("tutorial.navigation")
      .Add("section", CurrentTutorialSectionI)
      .Add("item", CurrentTutorialItemI)
      .Add("complete", completed ? "1" : "0")
      .Post();

    //------------
    Page.Contents.gameObject.Component<TextMesh>().text = Highlights.HighlightRT(item.Text, "<size=26><color=black>", "</color></size>", "<b><color=#ff6a06ff>", "</color></b>");
    Page.Header.Text = section.Title;
    // Shown 1-based, e.g. item index 1 of a 5-item section gives "2/5".
    Page.Progress.Text = "{0}/{1}".FormatX(CurrentTutorialItemI + 1, section.Items.Count);
    Page.Progress.renderer.enabled = section.Items.Count > 1;

    ControllerContext.ContextValue exit = null, next = null, prev = null;

    //Exit
    exit = new ControllerContext.ContextValue()
    {
      Text = "Exit",
      What = delegate()
      {
        Pop();
      }
    };

    // When pages remain, Select advances; on the very last page Select acts as Exit and the played
    // flag is saved each time that page is shown.
    if (HasNextPageInSection() || HasNextSection())
    {
      next = new ControllerContext.ContextValue()
      {
        What = NextPage,
        Text = "Next Page"
      };

      // The OUYA controller image is visible only on the final page.
      if (Platforms.Current == Platforms.Ouya)
      {
        OuyaController.enabled = false;
      }
    }
    else
    {
      next = exit;
      Platforms.Current.Settings.Set("TutorialPlayed", "TRUE");

      if (Platforms.Current == Platforms.Ouya)
      {
        OuyaController.enabled = true;
      }
    }

    // Display previous page if section has a previous page or previous sections exist.
    if (HasPrevPageInSection() || HasPrevSection())
    {
      prev = new ControllerContext.ContextValue()
      {
        What = PreviousPage,
        Text = "Previous Page"
      };
    }

    // On the first page of the first section prev stays null, so Other has no action there.
    Composition<ContextScreen>().UpdateContext(new ControllerContext.ContextValues()
    {
      Select = next,
      Other = prev,
      Cancel = exit
    }
      );

    // Narration starts after the page-turn clip's own length on a new page, or after 0.7 seconds
    // when the same page is re-shown.
    float pageFlipWait = 0.7f;
    if (newPage)
    {
      var pageTurnSound = SoundBanks.TutorialPageTurn.Select();
      pageFlipWait = pageTurnSound.length;
      Sound.Play(pageTurnSound);
    }

    SpokenWords.Stop();
    // Clip name is the section title without spaces, commas or "!" plus the 1-based item number
    // padded to two digits, e.g. "Getting Started!" item index 2 gives "GettingStarted03".
    string soundName = "{0}{1}".FormatX(section.Title.Replace(" ", string.Empty).Replace(",", string.Empty).Replace("!", string.Empty),
    "{0:D2}".FormatX(CurrentTutorialItemI + 1));
    SpokenWords.clip = (AudioClip)Resources.Load(soundName, typeof(AudioClip));
    // Scheduled on the DSP clock so the voice begins after the flip sound.
    SpokenWords.PlayScheduled(pageFlipWait + AudioSettings.dspTime);

    RunAnims(item);
  }

  #region Navigation
  private bool HasPrevSection()
  {
    return CurrentTutorialSectionI > 0;
  }

  private bool HasNextSection()
  {
    return CurrentTutorialSectionI < AllTutorials.Count - 1;
  }

  private void NextSection()
  {
    if (HasNextSection())
    {
      // Moves to the first item of the next section.
      CurrentTutorialItemI = 0;
      CurrentTutorialSectionI++;
      SetPage();
    }
  }

  private void PreviousSection()
  {
    if (HasPrevSection())
    {
      CurrentTutorialSectionI--;
      // Backing out of a section lands on its predecessor's last item, e.g. index 3 when that
      // section has 4 items.
      CurrentTutorialItemI = AllTutorials[CurrentTutorialSectionI].Items.Count - 1;
      SetPage();
    }
  }

  private bool HasNextPageInSection()
  {
    return CurrentTutorialItemI < AllTutorials[CurrentTutorialSectionI].Items.Count - 1;
  }

  private bool HasPrevPageInSection()
  {
    return CurrentTutorialItemI > 0;
  }

  /// <summary>
  /// Advances within the section first, then crosses into the next section; on the final page it
  /// does nothing.
  /// </summary>
  private void NextPage()
  {
    if (HasNextPageInSection())
    {
      CurrentTutorialItemI++;
      SetPage();
    }
    else if (HasNextSection())
    {
      NextSection();
    }
  }

  private void PreviousPage()
  {
    if (HasPrevPageInSection())
    {
      CurrentTutorialItemI--;
      SetPage();
    }
    else if (HasPrevSection())
    {
      PreviousSection();
    }
  }
  #endregion

  private void ResetBoardView()
  {

    // Clearing the shared reference after destroying it keeps a later call from destroying it
    // twice.
    if (Tutorials.CurrentBoardView != null)
    {
      Tutorials.CurrentBoardView.Destroy();
      Tutorials.CurrentBoardView = null;
    }    
  }

  private class PageView
  {
    public TextMeshX Contents;
    public TextMeshX Header;
    public TextMeshX Progress;

    /// <summary>
    /// Positions are adjusted relative to the scene layout: the contents are pinned at y -235, the
    /// header is raised 10 units and the progress text is aligned to the header's new height.
    /// </summary>
    public PageView(GameObject parent)
    {
      Contents = parent.transform.Child("ContentsText").RequiredComponent<TextMeshX>();
      Header = parent.transform.Child("HeaderText").RequiredComponent<TextMeshX>();
      Progress = parent.transform.Child("ProgressText").RequiredComponent<TextMeshX>();

      Contents.gameObject.Component<TextMesh>().lineSpacing = 1.0f;
      Contents.gameObject.Component<TextMesh>().anchor = TextAnchor.MiddleLeft;
      Contents.gameObject.Component<TextMesh>().alignment = TextAlignment.Left;


      Vector3 temp = Contents.transform.localPosition;
      Contents.transform.localPosition = new Vector3(temp.x, -235f, temp.z);

      temp = Header.transform.localPosition;
      float headerY = temp.y + 10;
      Header.transform.localPosition = new Vector3(temp.x, headerY, temp.z);

      temp = Progress.transform.localPosition;
      Progress.transform.localPosition = new Vector3(temp.x, headerY, temp.z);
    }
  }

  /// <summary>
  /// Loaded once when this screen is constructed.
  /// </summary>
  private List<TutorialSection> AllTutorials = Tutorials.All();

  private GameObject Parent;
  private int CurrentTutorialSectionI = 0;
  private int CurrentTutorialItemI = 0;
  /// <summary>
  /// Last rendered indices, used by SetPage to detect a page change.
  /// </summary>
  private int PreviousTutorialSectionI = 0;
  private int PreviousTutorialItemI = 0;
  private PageView Page;
  private AudioSource SpokenWords;
  private Renderer OuyaController;

  /// <summary>
  /// Root for the board and animations; RunAnims replaces it on each pass and ClosePage destroys
  /// the previous one.
  /// </summary>
  internal static VelrotoObject AnimationParent = null;

  public static Transform PlayerViewParent;
  public static bool PlayingFirst = false;

  //ok to control help seciton
  private void RunAnims(TutorialItem item)
  {
    // Close open view
    ClosePage();

    // Create parent to animations
    AnimationParent = new VelrotoObject();

    // The suffix completes a FEN record for the item's piece placement: white to move, all
    // castling rights, no en passant square, halfmove clock 0, move 1.
    var f2 = new FEN2(item.Position + " w KQkq - 0 1");
    Tutorials.Scheduler = new DisplayScheduler(AnimationParent.gameObject);
    if (item.Position != null)
    {
      Tutorials.CurrentSituation = f2.ToSituation(RulesVersion.v20140725);
      Tutorials.CurrentSituation.Turn = new Turn();
      Tutorials.CurrentBoardView = new BoardView(Tutorials.Scheduler, Tutorials.CurrentSituation, Chess2.Color.Light);

      // Set animation parent value to BoardView
      Tutorials.CurrentBoardView.Parent(AnimationParent, false);
    }
    else
    {
      // Items without a position show no board.
      Tutorials.CurrentSituation = null;
    }

    // Without AddAnims the board stays static and nothing is scheduled or looped.
    if (item.AddAnims == null)
      return;

    // Animation loop
    Tutorials.Scheduler.Add(delegate() { return 1f; });
    // The item's own steps are queued between two padding steps.
    item.AddAnims();
    Tutorials.Scheduler.Add(delegate() { return 1f; });
    // The last step clears PlayingFirst and re-enters RunAnims, which closes and rebuilds the
    // board so the animation repeats from the start.
    Tutorials.Scheduler.Add(delegate()
    {
      PlayingFirst = false;
      RunAnims(item);
      return 0;
    }
    );

    Tutorials.Scheduler.Execute();
  }
}
