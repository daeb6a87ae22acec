/*
 * Plays a timed credits sequence on a side screen. The constructor finds the credits view, hides
 * it and every face object, and registers Back to close the screen. When the screen is added, a
 * coroutine steps through Billing, showing each entry's face, name and title for its Time, and
 * closes the screen after the last entry. Removal sets that run's exit flag, which the coroutine
 * checks before each new entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Chess2;
using WeltaVan;

public class Credits : GameScreen
{
    private class Credit
    {
        public string Name, Title, Image;
        /// <summary>
        /// Seconds the entry stays on screen; the multi-line tester page sets 10.
        /// </summary>
        public float Time = 3.8f;
        public Credit ()
        {
        }
    }

    Credit[] Billing;
    Dictionary <string, GameObject> Faces;
    TextMeshX Title, NameText;
    GameObject CurrentFace;
    SideScreen SideScreen;
    
    public Credits ()
    {
        // Array order is display order. Image must match a child's name under Faces for a picture
        // to show, and an entry without an Image shows none.
        this.Billing = new[]
        {
            new Credit { Name = "Dana Whitfield", Title = "Game Designer", Image = "Whitfield" },
            new Credit { Name = "Sam Porter", Title = "Independent Games Craftsman", Image = "SamPorter" },
            new Credit { Name = "Lee Harmon", Title = "3D Artist", Image = "LeeHarmon" },
            new Credit { Name = "Casey Rowe", Title = "Ye Olde User Interface Artist", Image = "Casey" },
            new Credit { Name = "Morgan Hale", Title = "Sound Designer", Image = "Morgan" },
            new Credit { Name = "Robin Ashby", Title = "2D Artist", Image = "Ashby" },
            new Credit { Name = "Pavel Orlov", Title = "Pianist", Image = "Pavel" },
            new Credit { Title = "Beta Testers" + "\n" +
				"\n" + "Quiet Heron  &  maple77" + 
				"\n" + "pinecone_x  &  Rowan, the Bold" +
				"\n" + "Tess K  &  blue.harbor" +
				"\n" + "The Lanternist  &  stoolmaker" +
				"\n" + "MarbleSage  &  The Grey Duke" +
				"\n" + "sam.river.lake  &  Orlan" +
				"\n" + "Moonsugar  &  Kitahara" +
				"\n" + "wigglebot  &  RenQ" +
				"\n" + "Lucky Badger  &  falcon042", Name = string.Empty, Time = 10 },
			new Credit { Name = "Exit Games", Title = "Photon Server", Image = "Photon" },
        };
		
		Faces = new Dictionary<string, GameObject> ();
		SideScreen = new SideScreen (null);
		GameObject gameObject = SideScreen.View = SideScreen.Slider.Parent.Child ("Credits").gameObject;
		AddComposition (SideScreen);
		gameObject.SetActive (false);
		
		Title = gameObject.transform.Child ("Title").GetComponent <TextMeshX> ();
		Title.gameObject.RequiredComponent <TextMesh> ().anchor = TextAnchor.UpperCenter;
		// Anchored at its top center and shifted up 22 units, so the extra lines of a long title
		// grow downward from that point.
		Title.transform.Translate (0, 22, 0);
        Title.gameObject.RequiredComponent<TextMesh>().alignment = TextAlignment.Center;
        Title.gameObject.RequiredComponent<TextMesh>().lineSpacing = 0.94f;
		NameText = gameObject.transform.Child ("Name").GetComponent <TextMeshX> ();
		
		Transform faces = gameObject.transform.Child ("Faces");
		// ToArray snapshots the children before each face is deactivated. Faces are keyed by
		// object name, so two faces with the same name would make Add throw.
		foreach (Transform child in faces.Children ().ToArray ()) {
			Faces.Add (child.name, child.gameObject);
			child.gameObject.SetActive (false);
		}

        this.AddComposition(new ContextScreen());
        this.Composition<ContextScreen>().UpdateContext(new ControllerContext.ContextValues
        {
			Cancel = new global::ControllerContextBase<ControllerContext.ContextValues>.ContextValue { Text = "Back", What = this.PopSafe},
        });
    }
    
    private IEnumerator SwapRoutine(Ref<bool> exit)
    {

        bool first = true;
        if (CurrentFace != null)
        {
            CurrentFace.SetActive(false);
        }

        foreach (Credit billing in Billing)
        {
            // The exit flag is checked only between entries, so removal takes effect after the
            // current entry's wait. The swap sound never plays for the first entry.
            if (!first)
            {
                if (exit.Value)
                {
                    yield break;
                }

                SoundBanks.CreditSwap.Play();
            }
            first = false;

            if (CurrentFace != null)
            {
                CurrentFace.SetActive(false);
            }

            CurrentFace = billing.Image == null ? null : Faces.GetDefault(billing.Image);
            if (CurrentFace != null)
            {
                CurrentFace.SetActive(true);
            }

            NameText.Text = billing.Name;
            Title.Text = billing.Title;
            yield return new WaitForSeconds(billing.Time);
        }

        // Reached only after the last entry, when the exit flag has not stopped the routine.
        PopSafe();
    }

    private Ref<bool> Exit;

    protected override void OnAdded()
    {
        base.OnAdded();
        // Creates a fresh flag for each run, so a re-added screen starts its own routine while an
        // earlier routine still sees its own flag set.
        Exit = new Ref<bool>();
        SideScreen.View.StartCoroutine(this.SwapRoutine(Exit));
        this.SideScreen.Slider.Cursor.Parent.SetActive(false);
	}
	
	protected override void OnRemoved ()
	{
		base.OnRemoved ();
		Exit.Value = true;
	}

}
