/*
 * Runs a Unity level editor in which the user places, selects and edits EditorBall objects and
 * saves them as level text. Start loads the current editor level, and each frame OnGUI draws
 * toolbars whose grid choices are copied onto selectedBall as changed flags. Update then turns
 * hotkeys and mouse input into selecting, adding, moving, rotating, scaling or velocity edits, and
 * rebuilds or recolors flagged balls through updateBallDisplay. It also records undo points.
 * nextBall is a template shown in the preview camera, and addBall copies its settings and id into
 * each new ball. saveLevel writes ballList as text lines, and loadLevel parses tab-separated lines
 * back through nextBall and addBall.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

[System.Serializable]
public class EditManager : MonoBehaviour {
	/// <summary>
	/// Set on the "_OutColor" property of the selected ball's material in selectBall, marking which
	/// ball is being edited.
	/// </summary>
	public Color selectionColor;
	
	/// <summary>
	/// Instantiated once per ball by addBall and updateBallDisplay, then parented to that ball to
	/// draw its velocity arrow.
	/// </summary>
	public LineRenderer arrowPrefab;
	
	/// <summary>
	/// Template ball whose rotation, scale, velocity, color, style and id are copied into each ball
	/// addBall creates. When its style changes, updateBallDisplay swaps this reference to a newly
	/// built object.
	/// </summary>
	public EditorBall nextBall;
	
	[HideInInspector]
	public ArrayList ballList = new ArrayList();
	
	[HideInInspector]
	public EditorBall selectedBall;
	
	public Camera previewCam;
	
	/// <summary>
	/// Start tints this texture once per game color to build the color grid's buttons.
	/// </summary>
	public Texture2D swatchTexture;
	/// <summary>
	/// One button per entry in the style grid. The grid's column count is prefabBalls.Length, so
	/// that array and this one are expected to match in length.
	/// </summary>
	public Texture2D[] prefabSwatches;
	
	/// <summary>
	/// World mouse points from the previous frame, kept for each camera. Update uses them for
	/// per-frame drag, rotate and scale deltas.
	/// </summary>
	private Vector3 lastMouseMain;
	private Vector3 lastMousePreview;
	
	private FileDialog fileDialog;
	private EditDialog editDialog;
	private HelpDialog helpDialog;
	
	// Define the pixel regions occupied by non-modal GUIs
	private Rect[] guiRegions = new Rect[4];
	
	// Define GUI elements
	private Texture2D[] colorSwatches;
	
	// Define Undo memory size
	public int undoMemory;
	
	// Define class members
	[HideInInspector]
	public UndoManager undoManager;
	
	/// <summary>
	/// Receive the grid results on each OnGUI pass. They differ from selectedBall's values only on
	/// the pass where the user clicked.
	/// </summary>
	private int selectedColor = 0;
	private int selectedStyle = 0;
	
	/// <summary>
	/// Set when a held-button edit actually changes something. On release it produces one undo
	/// point for the whole drag instead of one per frame.
	/// </summary>
	private bool mouseDragging = false;
	/// <summary>
	/// Set when a click creates a ball, so that releasing the button hands selection back to
	/// nextBall.
	/// </summary>
	private bool draggingNewBall = false;
	
	// Define scale timer
	private float scaleTimer = -1;
	/// <summary>
	/// Seconds of scroll inactivity before a wheel-scale change is saved. scaleTimer is -1 while
	/// idle, and each scroll on a placed ball resets it to 0. With a threshold of 0.5 and scrolls
	/// at 0 s and 0.2 s, one save happens at about 0.7 s.
	/// </summary>
	public float scaleTimerThreshold;
	
	// Allow the script to be called from other scripts in the game
	public static EditManager instance;
	
	/// <summary>
	/// A second instance only logs a message and then takes over the static reference.
	/// </summary>
	public void Awake () {
		// Catch startup errors
		if (instance != null)
			Debug.Log ("Error:  Already an instance of a manager.  There can be only one!");
		
		// Set the singleton
		instance = this;
	}
	
	/// <summary>
	/// addBall selects each ball it creates, so after loadLevel the last loaded ball is selected,
	/// or nextBall if the level is empty. The undo point saved at the end of Start captures the
	/// loaded layout as the first state.
	/// </summary>
	public void Start () {
		// Load GUI elements
		colorSwatches = new Texture2D[Globals.game.colors.Length];
		// Swatch index equals color index, so a grid choice can be used directly as an index into
		// colorsBall.
		for (int i = 0; i < Globals.game.colors.Length; i += 1)
			colorSwatches[i] = Helpers.ShadeTexture (swatchTexture, Globals.game.colors[i]);
		
		// Create undoManager
		undoManager = new UndoManager (undoMemory);
		
		// Load the file dialog
		fileDialog = (FileDialog)GetComponent (typeof(FileDialog));
		// isModalDialogOpen and saveLevel use all three dialogs without null checks, so these
		// components must sit on this GameObject.
		editDialog = (EditDialog)GetComponent (typeof(EditDialog));
		helpDialog = (HelpDialog)GetComponent (typeof(HelpDialog));
		
		// Set up the next ball
		selectBall (nextBall);
		loadLevel (Globals.game.currentEditorLevel);
		
		// Save the current state as an undo point
		undoManager.saveState ();
	}
	
	/// <summary>
	/// Regions are rebuilt on every call from the current screen and preview viewport so that
	/// isPointOverGUI stays accurate after a resize. They use GUI coordinates, with y counted from
	/// the top.
	/// </summary>
	public void OnGUI () {
		GUI.skin = Global.instance.defaultSkin;
		
		// Define GUI layout regions
		guiRegions[0] = new Rect (5, Screen.height - 70, 110, 70);
		guiRegions[1] = new Rect (Screen.width / 2 - 200, Screen.height - 40, 400, 40);
		// The preview camera's pixelRect is measured from the bottom, so Screen.height minus its y
		// moves the reset button to the viewport's bottom edge in GUI space.
		guiRegions[2] = new Rect (previewCam.pixelRect.x + previewCam.pixelRect.width / 2 - 55, Screen.height - previewCam.pixelRect.y - 25, 110, 25);
		
		// Define left panel - File manipulation
		GUILayout.BeginArea (guiRegions[0]);
			// Leaving the editor or test playing first saves the level, so edits go with the level
			// when it leaves the editor.
			if (GUILayout.Button ("Back to Menu", "toolbarbutton")) {
				saveLevel (Globals.game.currentEditorLevel);
				Globals.game.FlowEditSelect();
			}
			if (GUILayout.Button ("Test Play", "toolbarbutton")) {
				saveLevel (Globals.game.currentEditorLevel);
				Globals.game.FlowEditorPreview();
			}
			if (GUILayout.Button ("Share This Level", "toolbarbutton")) {
				fileDialog.setMode ("save");
				fileDialog.enabled = true;
			}
		GUILayout.EndArea ();
		
		// Define right panel - Color and type manipulation
		GUILayout.BeginArea (guiRegions[1]);
			GUILayout.BeginHorizontal ();
				// Each grid is seeded with the selected ball's current value, and colorSwatches
				// has one entry per game color, so the color grid is a single row.
				selectedColor = GUILayout.SelectionGrid (selectedBall.color, colorSwatches, Globals.game.colors.Length, "toolbarbutton");
				GUILayout.Space (32);
				selectedStyle = GUILayout.SelectionGrid (selectedBall.style, prefabSwatches, Globals.game.prefabBalls.Length, "toolbarbutton");
				GUILayout.FlexibleSpace ();
			GUILayout.EndHorizontal ();
		GUILayout.EndArea ();
		
		// Define Reset Button
		GUILayout.BeginArea (guiRegions[2]);
			GUILayout.BeginHorizontal ();
				// Resets nextBall to defaults and sets both flags, so the call below rebuilds it
				// as style 0. That call may replace the nextBall object, and it reselects the new
				// one.
				if (GUILayout.Button ("Reset Next Ball", "toolbarbutton")) {
					nextBall.resetTransform ();
					nextBall.color = 0;
					nextBall.style = 0;
					nextBall.colorChanged = true;
					nextBall.styleChanged = true;
					
					selectBall (nextBall);
					updateBallDisplay (nextBall);
				}
			GUILayout.EndHorizontal ();
		GUILayout.EndArea ();
		
		// React to changes in the GUI input
		if (selectedColor != selectedBall.color) {
			selectedBall.color = selectedColor;
			selectedBall.colorChanged = true;
		}
		
		if (selectedStyle != selectedBall.style) {
			selectedBall.style = selectedStyle;
			selectedBall.styleChanged = true;
		}
	}
	
	/// <summary>
	/// Update reads the change flags before updateBallDisplay clears or replaces them, so they can
	/// still cause an undo point to be saved at the end of the frame.
	/// </summary>
	public void Update () {
		// Define local save flag
		bool saveStateFlag = false;
		
		// So do we need to update?
		if (selectedBall.colorChanged || selectedBall.styleChanged)
			if (selectedBall != nextBall)
				saveStateFlag = true;
		
		// Listen for any hotkey that may be pressed (and ignore them if modal dialogs are open)
		if (Input.GetKeyUp ("m") && !isModalDialogOpen ()) {
			// Each hotkey fires on key release and is ignored while a dialog is open.
			saveLevel (Globals.game.currentEditorLevel);
			Globals.game.FlowEditSelect ();
		}
		
		if (Input.GetKeyUp ("s") && !isModalDialogOpen ()) {
			fileDialog.setMode ("save");
			fileDialog.enabled = true;
		}
		
		if (Input.GetKeyUp ("h") && !isModalDialogOpen ())
			helpDialog.enabled = true;
		
		if (Input.GetKeyUp ("space") && !isModalDialogOpen ()) {
			saveLevel (Globals.game.currentEditorLevel);
			Globals.game.FlowEditorPreview ();
		}
		
		if (Input.GetKeyUp ("r") && !isModalDialogOpen ()) {
			fileDialog.setMode ("reset");
			fileDialog.enabled = true;
		}
		
		if (Input.GetKeyUp ("e") && !isModalDialogOpen ())
			editDialog.enabled = true;
		
		// Copies the selected ball's settings, except position and id, into the template.
		if (Input.GetKeyUp ("c") && !isModalDialogOpen ())
			setNextBall (selectedBall);
		
		if (Input.GetKeyUp ("escape") && !isModalDialogOpen ())
			selectBall (nextBall);
		
		if (Input.GetKeyUp ("d") && !isModalDialogOpen ())
			if (selectedBall && selectedBall != nextBall) {
				removeBall (selectedBall);
				saveStateFlag = true;
				selectBall (nextBall);
			}
			
		// Ctrl or Cmd with Z undoes the last change, and adding Shift redoes it.
		if (Input.GetKeyUp ("z") && (Input.GetKey ("right cmd") || Input.GetKey ("left cmd") || Input.GetKey ("left ctrl") || Input.GetKey ("right ctrl")) && !isModalDialogOpen ()) {
			if (Input.GetKey ("right shift") || Input.GetKey ("left shift")) undoManager.redo ();
				else undoManager.undo ();
		}
		
		// Figure out any mouse interactions with the dragged ball
		float mouseScroll = Input.GetAxis ("Mouse ScrollWheel");
		if (mouseScroll != 0 && selectedBall && isPointInBounds (Input.mousePosition) && !isModalDialogOpen ()) {
			// Scale is multiplied by one plus the scroll amount and clamped to the range 0.25 to
			// 4.5. A scale of 1 with a scroll of 0.1 gives 1.1, while 4.4 with the same scroll
			// gives 4.84, which is clamped to 4.5.
			float newScale = Mathf.Clamp (selectedBall.transform.localScale.x * (1 + mouseScroll), 0.25f, 4.5f);
			selectedBall.transform.localScale = newScale * Vector3.one;
			
			// Scaling nextBall is never recorded for undo.
			if (selectedBall != nextBall)
				scaleTimer = 0;
		}
		
		RaycastHit hit = new RaycastHit();
		EditorBall qBall = null;
		
		Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		Ray mouseRayPreview = previewCam.ScreenPointToRay(Input.mousePosition);
		
		Vector3 worldMouse = mouseRay.GetPoint(Helpers.DistanceRayPlane(mouseRay,Vector3.forward,0));
		Vector3 worldMousePreview = mouseRayPreview.GetPoint(Helpers.DistanceRayPlane(mouseRayPreview,Vector3.forward,0));
		
		// Input.mousePosition counts y from the bottom, so y is flipped here to test the point
		// against guiRegions.
		Vector3 mousePixel = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);
		
		// A click that hits a collider in the preview viewport sets qBall, which skips the
		// main-view branch, and the selection goes to nextBall whatever was hit.
		if (Input.GetMouseButtonDown(0) && previewCam.pixelRect.Contains(Input.mousePosition) && !isModalDialogOpen () && !isPointOverGUI (mousePixel) && Physics.Raycast(mouseRayPreview, out hit)) {
			qBall = (EditorBall)hit.collider.GetComponent(typeof(EditorBall));
			
			selectBall(nextBall);
		}
			
		// In the main view, clicking a ball selects it. Clicking empty on-screen space adds a copy
		// of nextBall there, and that ball stays selected so it can be dragged until release.
		if (Input.GetMouseButtonDown (0) && !isPointOverGUI (mousePixel) && !isModalDialogOpen () && qBall == null) {
			if (Physics.Raycast (mouseRay, out hit))
				qBall = (EditorBall)hit.collider.GetComponent (typeof(EditorBall));
		
			if (qBall != null)
				selectBall (qBall);
			else if (isPointInBounds (Input.mousePosition)) {
				addBall (worldMouse);
				draggingNewBall = true;
				saveStateFlag = true;
			}
		}
		
		// nextBall's edits use the preview camera's mouse point because that ball is shown in the
		// preview viewport. Placed balls use the main camera's point.
		if (Input.GetMouseButton (0) && !isModalDialogOpen () && !isPointOverGUI (mousePixel)) {
			if (Input.GetKey ("left shift") || Input.GetKey ("right shift")) {
				// Drag the velocity vector around
				if (selectedBall == nextBall) {
					Vector3 newVelSP = worldMousePreview - selectedBall.transform.position;
					selectedBall.initialVelocity = newVelSP;
					if (newVelSP != Vector3.zero)
						mouseDragging = true;
				}
				else {
					Vector3 newVelMain = worldMouse - selectedBall.transform.position;
					selectedBall.initialVelocity = newVelMain;
					if (newVelMain != Vector3.zero)
						mouseDragging = true;
				}
			}
			else if (Input.GetKey ("left alt") || Input.GetKey ("right alt")) {
				// Rotate the velocity vector with the mouse
				if (selectedBall == nextBall) {
					// The rotation carries the last mouse direction from the ball's center onto
					// the current one, so the ball turns by the angle the mouse swept around it.
					Quaternion rotMotion = Quaternion.FromToRotation (lastMousePreview - selectedBall.transform.position, worldMousePreview - selectedBall.transform.position);
					selectedBall.transform.rotation = selectedBall.transform.rotation * rotMotion;
					if (rotMotion != Quaternion.identity)
						mouseDragging = true;
				}
				else {
					Quaternion rotMotion = Quaternion.FromToRotation (lastMouseMain - selectedBall.transform.position, worldMouse - selectedBall.transform.position);
					selectedBall.transform.rotation = selectedBall.transform.rotation * rotMotion;
					if (rotMotion != Quaternion.identity)
						mouseDragging = true;
				}
			}
			else if (Input.GetKey ("left ctrl") || Input.GetKey ("right ctrl") || Input.GetKey ("right cmd") || Input.GetKey ("left cmd")) {
				// Adjust the scale
				float newScale = Mathf.Clamp (selectedBall.transform.localScale.x * (1 + (worldMouse - lastMouseMain).y), 0.25f, 4.5f);
				selectedBall.transform.localScale = newScale * Vector3.one;
				if ((worldMouse - lastMouseMain).y != 0)
					mouseDragging = true;
			}
			else {
				// Drag the item around
				if (isPointInBounds (Input.mousePosition) && isPointInBounds (Camera.main.WorldToScreenPoint (lastMouseMain)) && selectedBall != nextBall) {
					selectedBall.transform.position += (worldMouse - lastMouseMain);
				if (worldMouse - lastMouseMain != Vector3.zero)
					mouseDragging = true;
				}
			}
		}
		
		// Save the game state at the end of a mouse drag or layout changesd
		if (Input.GetMouseButtonUp (0)) {
			if (mouseDragging == true) {
				saveStateFlag = true;
				mouseDragging = false;
			}
			
			if (draggingNewBall == true) {
				selectBall (nextBall);
				draggingNewBall = false;
			}
		}
		
		// Save the state after a certain amount of scaling inactivity
		if (scaleTimer >= 0)
			scaleTimer += Time.deltaTime;
		
		if (scaleTimer >= scaleTimerThreshold) {
			scaleTimer = -1;
			saveStateFlag = true;
		}
		
		// Do the old-fashioned update
		lastMouseMain = worldMouse;
		lastMousePreview = worldMousePreview;
		
		if (!isModalDialogOpen ()) {
			// Balls that have been deactivated are skipped, and nothing is refreshed while a
			// dialog is open.
			if (selectedBall && selectedBall.gameObject.active)
				updateBallDisplay (selectedBall);
			updateBallDisplay (nextBall);
		}
		
		// Save the game state as an undo point
		if (saveStateFlag)
			undoManager.saveState ();
		
		foreach (EditorBall ball in ballList)
			ball.updateLineDisplay ();
			
		nextBall.updateLineDisplay ();
	}
	
	/// <summary>
	/// Builds an editor-only ball from the prefab for nextBall's style and strips the gameplay
	/// scripts from it. Drag of 50 and no gravity keep the physics engine from moving it
	/// noticeably. The ball takes nextBall's id, then the counter rises, so balls added after
	/// clearLevel get ids 0, 1, 2 and so on.
	/// </summary>
	public EditorBall addBall (Vector3 place) {
		// Create a new ball object based on active settings
		Ball newBall = (Ball)Instantiate (Globals.game.prefabBalls[nextBall.style], place, nextBall.transform.rotation);
		
		// Delete all unnecessary script components like scoring and falling
		Destroy (newBall.GetComponent (typeof(Ball)));
		Destroy (newBall.GetComponent (typeof(DeleteOnFall)));
		Destroy (newBall.GetComponent (typeof(BallEndzone)));
		
		// Add in an editorBall component and managers
		EditorBall eB = (EditorBall)newBall.gameObject.AddComponent (typeof(EditorBall));
		
		// Add a line renderer
		eB.lineRenderer = (LineRenderer)Instantiate (arrowPrefab, place, Quaternion.identity);
		eB.lineRenderer.transform.parent = eB.transform;
		
		eB.gameObject.layer = 0;
	 	eB.gameObject.name = "Ball Number " + nextBall.id;
		eB.gameObject.rigidbody.drag = 50;
		eB.gameObject.rigidbody.angularDrag = 50;
		eB.gameObject.rigidbody.useGravity = false;
		// colorsBall is indexed by color number, the same number the color grid returns.
		eB.gameObject.renderer.material = Globals.game.colorsBall[nextBall.color];
		
		eB.transform.localScale = nextBall.transform.localScale;
		
		eB.color = nextBall.color;
		eB.style = nextBall.style;
		eB.id = nextBall.id;
		eB.initialVelocity = nextBall.initialVelocity;
		
		// Add a reference to the new ball
		ballList.Add (eB);
		
		nextBall.id += 1;
		
		selectBall (eB);
		
		return eB;
	}
	
	/// <summary>
	/// Destroy takes effect only after the current frame's update. Deactivating the ball first
	/// removes it from rendering and raycasts at once.
	/// </summary>
	public void removeBall (EditorBall ball) {
		ballList.Remove (ball);
		
		ball.gameObject.active = false;
		Destroy (ball.gameObject);
	}
	
	/// <summary>
	/// The three dialogs gate all editor input while any one of them is enabled.
	/// </summary>
	public bool isModalDialogOpen () {
		// Return whether or not one of the GUI modal dialogs is open
		bool result = editDialog.enabled;
		
		if (!result) result = fileDialog.enabled;
		if (!result) result = helpDialog.enabled;
		
		return result;
	}
	
	/// <summary>
	/// Takes bottom-origin pixel coordinates, such as Input.mousePosition. Points on the left and
	/// bottom edges count as inside, and points on the right and top edges do not.
	/// </summary>
	public bool isPointInBounds (Vector3 mouse) {
		// Return whether or not we are still on-screen
		bool result = mouse.x >= 0;
		
		if (result) result = mouse.y >= 0;
		if (result) result = mouse.x < Screen.width;
		if (result) result = mouse.y < Screen.height;
		
		return result;
	}
	
	/// <summary>
	/// Expects GUI coordinates with y counted from the top, such as mousePixel in Update.
	/// </summary>
	public bool isPointOverGUI (Vector3 mouse) {
		// Return whether or not we are over the GUI
		for (int i = 0; i < guiRegions.Length; i += 1)
			if (guiRegions[i].Contains(mouse)) return true;
		
		return false;
	}
	
	public void setNextBall (EditorBall ball) {
		nextBall.transform.rotation = ball.transform.rotation;
		nextBall.transform.localScale = ball.transform.localScale;
		nextBall.initialVelocity = ball.initialVelocity;
		nextBall.color = ball.color;
		nextBall.style = ball.style;
		nextBall.colorChanged = true;
		nextBall.styleChanged = true;
		
		updateBallDisplay (nextBall);
	}
	
	/// <summary>
	/// When the style changes, a new object replaces the ball and takes over its selection, its
	/// nextBall role and its ballList place, and the old one is destroyed. Callers must use the
	/// return value. When only the color changes, selecting again reapplies the outline that the
	/// new material lacks.
	/// </summary>
	public EditorBall updateBallDisplay (EditorBall ball) {
		// Check if the style has changed
		if (ball.styleChanged) {
			// If the style has changed, remove the cannonball and replace it with a new one
			Ball newBall = (Ball)Instantiate (Globals.game.prefabBalls[ball.style], ball.transform.position, ball.transform.rotation);
			EditorBall eB = (EditorBall)newBall.gameObject.AddComponent (typeof(EditorBall));
			
			Destroy (eB.GetComponent (typeof(DeleteOnFall)));
			Destroy (eB.GetComponent (typeof(BallEndzone)));
			Destroy (eB.GetComponent (typeof(Ball)));
			
			eB.lineRenderer = (LineRenderer)Instantiate (arrowPrefab, ball.transform.position, Quaternion.identity);
			eB.lineRenderer.transform.parent = eB.transform;
			
			eB.gameObject.layer = 0;
		 	eB.gameObject.name = ball.gameObject.name;
			eB.gameObject.rigidbody.drag = 50;
			eB.gameObject.rigidbody.angularDrag = 50;
			eB.gameObject.rigidbody.useGravity = false;
			eB.gameObject.renderer.material = Globals.game.colorsBall[ball.color];
			
			eB.initialVelocity = ball.initialVelocity;
			eB.color = ball.color;
			eB.style = ball.style;
			eB.id = ball.id;
			
			eB.transform.localScale = ball.transform.localScale;
			
			if (ball == selectedBall) selectBall (eB);
			if (ball == nextBall) nextBall = eB;
			
			// Removing the old ball after adding the new one moves the rebuilt ball to the end of
			// ballList, which changes the order in which saveLevel writes balls.
			if (ballList.Contains (ball)) {
				ballList.Add (eB);
				ballList.Remove (ball);
			}
			
			Destroy (ball.gameObject);
			return eB;
		}
		else if (ball.colorChanged) {
			// If only the color has changed, update the color
			ball.gameObject.renderer.material = Globals.game.colorsBall[ball.color];
			
			if (ball == selectedBall) selectBall (ball);
			
			ball.colorChanged = false;
			return ball;
		}
		else return ball;
	}
	
	/// <summary>
	/// The previous ball gets its plain material and a mass of 1 back. The new ball is outlined and
	/// given a mass of 0.001. Either ball may be null.
	/// </summary>
	public void selectBall (EditorBall ball) {
		// Update the selected ball
		if (selectedBall) {
			selectedBall.gameObject.renderer.material = Globals.game.colorsBall[selectedBall.color];
			selectedBall.gameObject.rigidbody.mass = 1;
		}
		
		selectedBall = ball;
		
		if (selectedBall) {
			selectedBall.gameObject.renderer.material.SetColor ("_OutColor", selectionColor);
			selectedBall.gameObject.rigidbody.mass = 0.001f;
		}
	}
	
	/// <summary>
	/// The text is stored on Globals.game.currentEditorLevel and sent by a coroutine. The method
	/// returns true without waiting for the upload.
	/// </summary>
	public bool saveLevel (LevelData level) {
		// Close all open dialogs
		helpDialog.enabled = false;
		editDialog.enabled = false;
		fileDialog.enabled = false;
		
		// Format the string for the file stuff
		string ballString = "";
		foreach (EditorBall ball in ballList)
			ballString += ball.ToString() + "\n";
		
		// Save the level data
		Globals.game.currentEditorLevel.data = ballString;
		Globals.webTalk.StartCoroutine (Globals.webTalk.LevelSave (Globals.game.currentEditorLevel));
		
		return true;
	}
	
	public bool loadLevel (LevelData level) {
		// Each line holds 12 tab-separated fields in this order: id, color, style, velocity x and
		// y, position x and y, rotation x, y, z and w, and uniform scale. Numbers are parsed with
		// the invariant culture. A short line throws an index error and a bad number throws a
		// format error.
		string[] lines = level.data.Split ("\n"[0]);
		clearLevel ();
		
		foreach (string line in lines) {
			if (line != string.Empty) {
				string[] points = line.Split ("\t"[0]);
				
				// nextBall is loaded with each line's settings before addBall copies them. It
				// therefore ends holding the last line's settings, with both flags set for Update
				// to apply, and its id counter one past the last saved id.
				nextBall.id = int.Parse (points[0], CultureInfo.InvariantCulture);
				nextBall.color = int.Parse (points[1], CultureInfo.InvariantCulture);
				nextBall.style = int.Parse (points[2], CultureInfo.InvariantCulture);
				nextBall.styleChanged = true;
				nextBall.colorChanged = true;
				nextBall.initialVelocity = new Vector3 (float.Parse (points[3], CultureInfo.InvariantCulture), float.Parse (points[4], CultureInfo.InvariantCulture), 0);
				nextBall.transform.rotation = new Quaternion (float.Parse (points[7], CultureInfo.InvariantCulture), float.Parse (points[8], CultureInfo.InvariantCulture), float.Parse (points[9], CultureInfo.InvariantCulture), float.Parse (points[10], CultureInfo.InvariantCulture));
				nextBall.transform.localScale = float.Parse (points[11], CultureInfo.InvariantCulture) * Vector3.one;
				
				addBall (new Vector3 (float.Parse (points[5], CultureInfo.InvariantCulture), float.Parse (points[6], CultureInfo.InvariantCulture), 0));
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Selecting nextBall first means no ball that is about to be destroyed stays selected. The
	/// list is replaced rather than emptied, and the id counter restarts at 0.
	/// </summary>
	public void clearLevel () {
		// Deselect the balls
		selectBall(nextBall);
		
		// Delete all editor balls
		foreach (EditorBall ball in ballList)
			Destroy (ball.gameObject);
		
		// Empty out the balllist
		ballList = new ArrayList();
		
		// Reset the next ball index
		nextBall.id = 0;
	}
}
