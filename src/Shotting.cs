/*
 * Runs the player for one round. A countdown coroutine unlocks input, then each frame Update runs
 * mouse look, aim and weapon switching, movement with a sprint meter, shooting and the objective
 * check in that order, then refreshes the HUD. The objective is the object at hide[rand]: pressing
 * Q within 3 units of it opens the box and clears respawnZombie, which Zombie reads to stop
 * respawning and start adding to pkttt. Win and lose cards start below the screen and slide up
 * once kills reach 16 or health reaches 0. moveCan gates all player input: it is false until the
 * countdown ends, and also during pause, win and loss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement; 

public class Shotting : MonoBehaviour
{
    public float yRot = 0f;
    public float xRot = 0f;

    /// <summary>
    /// Forward walking speed; move switches it between 3 and 10 for sprinting.
    /// </summary>
    private float speed = 3f;
    private float moveX;
    private float moveY;
    /// <summary>
    /// Sprint meter in seconds, shown on the run slider. Sprinting drains it down to 1 and resting
    /// refills it to about 3, so a full meter gives 2 s of sprint.
    /// </summary>
    private float timeToRun = 3f;
    private int rand;
    private float distanceToTarget;
    public float health = 100f;
    public int pkttt = 0;

    private bool boxClosed = true;
    /// <summary>
    /// Stays true until the box is opened. Zombie reads it to choose between respawning and
    /// counting a kill, and weapon switching and the red hurt overlay also require it.
    /// </summary>
    public bool respawnZombie = true;
    private bool obrot;
    private bool isStoped;
    private bool canStop;
    /// <summary>
    /// Pause flag read by Zombie, which disables its agent, collider and animator while the flag is
    /// set.
    /// </summary>
    public bool stopGame;
    private bool countToRun;
    private bool obracaj;
    private bool switchOn;

    private Vector3 pos;
    private Vector3 winBoxPos;
    private Vector3 loseBoxPos;
    private Vector3 winBoxPosCenter;

    private Quaternion rota;

    private int kills = 3;
    /// <summary>
    /// Set true for 0.1 s by Zombie.hurtRed on each hit, and drives the redHurt overlay.
    /// </summary>
    public bool red = true;

    public GameObject ammo;
    public GameObject spawnAmmo;
    private GameObject[] zombie;
    public GameObject celownik;
    public Slider sb;
    public Slider run;
    private bool moveCan = true;

    public bool zombieAttacking = true;


    public GameObject[] hide;
    public GameObject findThis;
    public GameObject box;
    private Animator boxAnim;
    public GameObject pressText;
    public Text killTetx;
    public GameObject redHurt;
    public GameObject plane;
    public Text odliczaj;
    public GameObject robot;
    public GameObject bron;
    public GameObject zycie;
    public GameObject cel;
    public GameObject near1;
    public GameObject near2;
    public GameObject m4a1;
    public GameObject ak47;
    public GameObject daleko;
    /// <summary>
    /// Selected aim-view object, either near1 or near2; changeCamera compares against it to choose
    /// the spawnAmmo offset.
    /// </summary>
    private GameObject blisko;
    public GameObject textK;
    public GameObject winButton;
    public GameObject loseBox;
    public GameObject pause;
    public GameObject mainCamera;
    public Text musicText;
    private bool dis = true;

    private float obr = 5f;

    /// <summary>
    /// True while the default, non-aim view is active; right click toggles it.
    /// </summary>
    private bool zamien = true;

    private Rigidbody rgAmmo;
    private CharacterController cc;
    private AudioSource audioS;
    private AudioSource asPlane;

    // Start is called before the first frame update
    void Start()
    {
        // The countdown is the only code that later sets moveCan true, so input stays locked for
        // the first 3 s.
        StartCoroutine("odlicz");
        isStoped = false;
        switchOn = true;
        canStop = false;
        stopGame = false;
        moveCan = false;
        obr = -112f;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        rgAmmo = ammo.GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        boxAnim = box.GetComponent<Animator>();
        // Collected once here; the loss branch in Update destroys these objects.
        zombie = GameObject.FindGameObjectsWithTag("Zombie");
        blisko = near1;
        respawnZombie = true;
        // Both cards start at y = -2 × Screen.height, for example -2160 on a 1080-pixel screen,
        // below the visible area. The slide target winBoxPosCenter.y is half the height, 540.
        winBoxPos = new Vector3(winButton.transform.position.x, Screen.height - Screen.height - Screen.height * 2, 0);
        loseBoxPos = new Vector3(winButton.transform.position.x, Screen.height - Screen.height - Screen.height * 2, 0);
        winBoxPosCenter = new Vector3(winButton.transform.position.x, Screen.height - 0.5f * Screen.height, 0);
        rota = mainCamera.transform.rotation;
        audioS = gameObject.GetComponent<AudioSource>();
        asPlane = plane.GetComponent<AudioSource>();

        // Random.Range with int bounds excludes the maximum, so rand is 0 to 50 and hide needs at
        // least 51 entries.
        rand = Random.Range(0, 51);
        winButton.transform.position = winBoxPos;
        loseBox.transform.position = loseBoxPos;
        // rota.x is used as a plain pitch angle in degrees. The camera starts pitched to -112 and
        // obr starts at the same value, so the sweep in Update can track it.
        rota.x = -112f;
        mainCamera.transform.rotation = Quaternion.Euler(rota.x, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // The input handlers and win run before kills is copied from pkttt below, so win sees the
        // previous frame's count.
        moveWepon();
        changeCamera();
        move();
        checkShot();
        win();
        sb.value = health;
        run.value = timeToRun;
        // The findThis marker follows the chosen hide object every frame.
        findThis.transform.position = hide[rand].transform.position;
        // Once the box is opened, textK is shown and this code never hides it again.
        if (!respawnZombie)
        {
            textK.SetActive(true);
        }

        // pkttt is written by Zombie each time a zombie dies after the box is opened, and kills
        // mirrors it for the kill text and the win check.
        kills = pkttt;

        killTetx.text = ("KILLS TO WIN: " + kills + "/16");

        // The slid positions are reapplied every frame, so the cards move only while winBoxPos.y
        // or loseBoxPos.y is still rising.
        winButton.transform.position = winBoxPos;
        loseBox.transform.position = loseBoxPos;

        // Loss, checked every frame while health is at or below 0. The card rises 3000 units per
        // second: on a 1080-pixel screen it goes from -2160 to above 540 in 2700 / 3000 = 0.9 s.
        // After that the zombies are destroyed and the cursor is freed.
        if (health <= 0)
        {
            moveCan = false;
            loseBox.SetActive(true);
            plane.SetActive(false);
            celownik.SetActive(false);
            red = false;
            if (loseBoxPos.y <= winBoxPosCenter.y)
            {
                loseBoxPos.y += 3000 * Time.deltaTime;
            }
            else
            {
                foreach (GameObject enemy in zombie)
                {
                    Destroy(enemy);
                }
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
        }

        


        // The red overlay shows only while red is set, zombies can still respawn, and the game is
        // not paused.
        if (red == true && respawnZombie == true && isStoped == false)
        {
            redHurt.SetActive(true);
        }
        else
        {
            redHurt.SetActive(false);
        }

        // Camera sweep started by odlicz: pitch rises 100 degrees per second from -112 until obr
        // reaches 36, about 1.48 s later. Clearing obrot then releases mouse look.
        if (obracaj)
        {
            if (obrot == true && obr < 36)
            {
                rota.x += Time.deltaTime * 100;
                obr += Time.deltaTime * 100;
                mainCamera.transform.rotation = Quaternion.Euler(rota.x, 0, 0);
            }
            else
            {
                obrot = false;
            }          
        }

        // Escape pauses only after canStop is set, one second after GO. The else branch unpauses
        // and has the same effect as Return.
        if (Input.GetKeyDown(KeyCode.Escape) && isStoped == false && canStop)
        {
            stopGame = true;
            moveCan = false;
            isStoped = true;
            pause.SetActive(true);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            // Only the plane's audio is muted; the music AudioSource keeps the volume set by
            // switchOnOff.
            asPlane.volume = 0.0f;
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && isStoped == true)
        {
            stopGame = false;
            moveCan = true;
            isStoped = false;
            pause.SetActive(false);
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            asPlane.volume = 1.0f;
        }
    }

    /// <summary>
    /// Reloads build index 1, the same index Scene.onClickedStart loads.
    /// </summary>
    public void Restart()
    {
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Pause-menu button that has the same effect as unpausing with Escape.
    /// </summary>
    public void Return()
    {
        stopGame = false;
        moveCan = true;
        isStoped = false;
        pause.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        asPlane.volume = 1.0f;
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Toggles the player's own AudioSource between volume 0 and 1 and updates the label to match.
    /// </summary>
    public void switchOnOff()
    {
        if (switchOn == true)
        {
            musicText.text = ("music:off");
            audioS.volume = 0;
            switchOn = false;
        }
        else if (switchOn == false)
        {
            musicText.text = ("music:on");
            audioS.volume = 1;
            switchOn = true;
        }
    }

    /// <summary>
    /// Called by Zombie.timeToHurt. From 100 starting health, 20 hits reach 0 and trigger the loss
    /// branch in Update.
    /// </summary>
    public void minusHealth()
    {
        health -= 5;
    }

    private void win()
    {
        
        bool isNear = false;

        // The distance is measured to the same hide[rand] object that findThis marks.
        distanceToTarget = Vector3.Distance(transform.position, hide[rand].transform.position);

        if (distanceToTarget < 3)
        {
            isNear = true;
            // pressText is hidden only by opening the box, not by walking away.
            if (boxClosed == true)
            {
                pressText.SetActive(true);
            }
        }

        // Opening the box is one-way: nothing resets boxClosed or respawnZombie afterwards.
        if (Input.GetKeyDown(KeyCode.Q) && isNear == true)
        {
            boxAnim.SetBool("Open", true);
            pressText.SetActive(false);
            boxClosed = false;
            respawnZombie = false;

        }

        // Same slide as the loss card. Once it ends, input and the crosshair are disabled and the
        // win button is shown.
        if (kills >= 16)
        {
            
            if (winBoxPos.y <= winBoxPosCenter.y)
            {
                winBoxPos.y += 3000 * Time.deltaTime;
            }
            else
            {
                celownik.SetActive(false);
                moveCan = false;
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                winButton.SetActive(true);
                plane.SetActive(false);
            }
        }

    }

    /// <summary>
    /// xRot is clamped to ±30 and yRot is unbounded. Both are scaled by 1.1 when applied, so pitch
    /// reaches at most ±33 degrees. Look is frozen while moveCan is false or the opening sweep
    /// runs.
    /// </summary>
    private void moveWepon()
    {
          
        if (moveCan && !obrot)
        {
            xRot -= Input.GetAxis("Mouse Y");
            xRot = Mathf.Clamp(xRot, -30, 30);
        }

        if(moveCan && !obrot)
        {
            yRot += Input.GetAxis("Mouse X");
        }

        if (moveCan && !obrot)
        {
            transform.localRotation = Quaternion.Euler(xRot * 1.1f, yRot * 1.1f, 0);
        }

    }

    private void changeCamera()
    {
        // Right click enters aim view and raises spawnAmmo by 0.059 for near1 or 0.027 for near2.
        // Leaving aim view lowers it by the same amount, so each pair of clicks returns it to its
        // starting height.
        if (Input.GetMouseButtonDown(1) && zamien == true && moveCan == true)
        {
            if (blisko == near1)
            {
                spawnAmmo.transform.position = new Vector3(spawnAmmo.transform.position.x, spawnAmmo.transform.position.y + 0.059f, spawnAmmo.transform.position.z);
            }

            if (blisko == near2)
            {
                spawnAmmo.transform.position = new Vector3(spawnAmmo.transform.position.x, spawnAmmo.transform.position.y + 0.027f, spawnAmmo.transform.position.z);
            }
            
            zamien = false;
            blisko.SetActive(true);
            daleko.SetActive(false);
            celownik.SetActive(false);
        }
        else if (Input.GetMouseButtonDown(1) && zamien == false && moveCan == true)
        {
            if (blisko == near1)
            {
                spawnAmmo.transform.position = new Vector3(spawnAmmo.transform.position.x, spawnAmmo.transform.position.y - 0.059f, spawnAmmo.transform.position.z);
            }

            if (blisko == near2)
            {
                spawnAmmo.transform.position = new Vector3(spawnAmmo.transform.position.x, spawnAmmo.transform.position.y - 0.027f, spawnAmmo.transform.position.z);
            }
            zamien = true;
            blisko.SetActive(false);
            daleko.SetActive(true);
            celownik.SetActive(true);
        }

        // Swapping requires the default view, so blisko cannot change while aiming and the exit
        // offset always matches the entry offset. Key 1 moves from near1 to near2, shows ak47 and
        // raises spawnAmmo by 0.048; key 2 reverses this exactly. Swapping is locked once the box
        // is opened.
        if ((Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)) && zamien == true && blisko == near1 && respawnZombie == true && moveCan == true)
        {
            spawnAmmo.transform.position = new Vector3(spawnAmmo.transform.position.x, spawnAmmo.transform.position.y + 0.048f, spawnAmmo.transform.position.z);
            blisko = near2;
            ak47.SetActive(true);
            m4a1.SetActive(false);
        }
        else if ((Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2)) && zamien == true && blisko == near2 && respawnZombie == true && moveCan == true)
        {
            spawnAmmo.transform.position = new Vector3(spawnAmmo.transform.position.x, spawnAmmo.transform.position.y - 0.048f, spawnAmmo.transform.position.z);
            blisko = near1;
            ak47.SetActive(false);
            m4a1.SetActive(true);
        }
    }

    private void move()
    {
        
        // Sprinting needs Shift held and the meter above 1; it sets speed 10 and drains the meter
        // in real seconds.
        if (Input.GetKey(KeyCode.LeftShift) && timeToRun > 1f && moveCan == true)
        {
            speed = 10f;
            timeToRun -= Time.deltaTime;
            countToRun = false;
        }

        // Releasing Shift or draining the meter to 1 returns to speed 3 and starts the refill. The
        // refill adds while the meter is at most 3, so it can end slightly above 3.
        if (Input.GetKeyUp(KeyCode.LeftShift) || (timeToRun <= 1f && moveCan == true))
        {
            speed = 3f;
            countToRun = true;
        }

        if(countToRun == true && timeToRun <= 3)
        {
            timeToRun += Time.deltaTime;
        }

        // Only forward movement uses speed; backward and sideways movement stay at 3.
        if (Input.GetKey(KeyCode.W) && moveCan == true)
        {
            cc.SimpleMove(transform.forward * speed);
        }


        if (Input.GetKey(KeyCode.S) && moveCan == true)
        {
            cc.SimpleMove(transform.forward * -3f);
        }


        if (Input.GetKey(KeyCode.A) && moveCan == true)
        {
            cc.SimpleMove(transform.right * -3f);
        }


        if (Input.GetKey(KeyCode.D) && moveCan == true)
        {
            cc.SimpleMove(transform.right * 3f);
        }
    }
    
    private void checkShot()
    {
        // Spawns a projectile copy at spawnAmmo. Zombie damage is applied separately by
        // Zombie.minusHp's raycast on the same click.
        if (Input.GetMouseButtonDown(0) && moveCan == true)
        {
            Instantiate(ammo, spawnAmmo.transform.position, spawnAmmo.transform.rotation);
        }
    }

    public void onClickedRestart()
    {
        SceneManager.LoadScene(0);
    }

    public void onClickedStart()
    {
        SceneManager.LoadScene(1);
    }

    public void Exit()
    {
        Application.Quit(); 
    }

    /// <summary>
    /// Shows 3, 2 and 1 a second apart. At 3 s it unlocks input, shows the HUD and robot, and
    /// starts the camera sweep. One second later it clears the text and allows pausing.
    /// </summary>
    IEnumerator odlicz()
    {
        odliczaj.text = "3";
        yield return new WaitForSeconds(1f);
        odliczaj.text = "2";
        yield return new WaitForSeconds(1f);
        odliczaj.text = "1";
        yield return new WaitForSeconds(1f);
        odliczaj.text = "GO";
        moveCan = true;
        bron.SetActive(true);
        zycie.SetActive(true);
        robot.SetActive(true);
        cel.SetActive(true);
        obrot = true;
        obracaj = true;
        yield return new WaitForSeconds(1f);
        odliczaj.text = " ";
        canStop = true;
    }

}
