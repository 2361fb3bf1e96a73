/*
 * Controls one zombie. It chases the player within 30 units and otherwise walks between random
 * house-tagged objects. It attacks within 3 units and loses a point of hp when the player's click
 * raycast hits an object with its name. While Shotting.respawnZombie is true, a zombie at 0 hp
 * falls and respawns at its start position 4 s later. After the box is opened, a death instead
 * adds one to Shotting.pkttt and the body stays down. The hp and fallen fields decide which
 * components the end of Update enables, and Shotting.stopGame freezes them all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using System;

public class Zombie : MonoBehaviour
{
    private GameObject player;
    public GameObject blood;
    private GameObject spawnAmmo;
    private GameObject[] houses;
    private Shotting shotting;
    private Vector3 pos;

    public GameObject zombie;

    private Animator anim;
    private CapsuleCollider cc;
    private NavMeshAgent nvm;
    /// <summary>
    /// Five raycast hits bring this to 0.
    /// </summary>
    private int hp = 5;
    private int i;
    private float distanceToPlayer;
    private int numberOfHome;
    /// <summary>
    /// Time accumulated while in attack range; it is not reset when the player leaves, so the next
    /// hit can come sooner.
    /// </summary>
    private float time;
    private bool fallen;

    void Start()
    {
        pos = gameObject.transform.position;
        cc = gameObject.GetComponent<CapsuleCollider>();
        anim = gameObject.GetComponent<Animator>();
        nvm = GetComponent<NavMeshAgent>();
        player = GameObject.FindGameObjectWithTag("Player");
        spawnAmmo = GameObject.FindGameObjectWithTag("CapsuleCol");
        shotting = player.GetComponent<Shotting>();
        houses = GameObject.FindGameObjectsWithTag("house");
        // Int Random.Range excludes 30, so at least 30 house-tagged objects must exist.
        numberOfHome = UnityEngine.Random.Range(0, 30);
        
        nvm.enabled = true;
        cc.enabled = true;
        anim.enabled = true;
        fallen = false;

    }

    void Update()
    {
        minusHp();
        distanceToPlayer = Vector3.Distance(player.transform.position, transform.position);

        // Destinations are set only while the agent is enabled, so fallen or paused zombies skip
        // this.
        if (distanceToPlayer < 30 && nvm.enabled)
        {
            nvm.SetDestination(player.transform.position);
        }
        else if (nvm.enabled)
        {
            nvm.SetDestination(houses[numberOfHome].transform.position);

            // A new house is picked once within 30 units, so the zombie turns before reaching the
            // old one; the new pick may be the same house.
            if (Vector3.Distance(houses[numberOfHome].transform.position, transform.position) < 30)
            {
                numberOfHome = UnityEngine.Random.Range(0, 30);
            }           
        }

        // At exactly 3 units neither branch runs, so the attack animation keeps its last state.
        if (distanceToPlayer < 3 && hp > 0 && fallen == false)
        {
            anim.SetBool("IsAttack", true);
            timeToHurt();
        }
        else if (distanceToPlayer > 3)
        {
            anim.SetBool("IsAttack", false);
        }

        // fallen is set when the zombie falls, so timeToRespawn starts once a fall; Respawn clears it.
        if (hp <= 0 && shotting.respawnZombie == true && fallen == false)
        {
            anim.SetBool("IsDed", true);
            nvm.enabled = false;
            cc.enabled = false;
            fallen = true;
            StartCoroutine("timeToRespawn");
        }

        

        // Setting hp to 900 makes this branch run only once per zombie, so each kill adds exactly
        // one to pkttt. fallen keeps the body disabled afterwards.
        if (shotting.respawnZombie == false && hp <= 0)
        {
            // A zombie that fell before the box opened, whose timer then found respawnZombie
            // false, still has hp 0, so it also reaches here and counts.
            shotting.pkttt += 1;
            anim.SetBool("IsDed", true);
            nvm.enabled = false;
            cc.enabled = false;
            hp = 900;
            fallen = true;
        }

        // Pause overrides every other state, and the later branches restore components once it
        // clears. Fallen bodies keep the animator on, so the death pose stays, while the agent and
        // collider stay off.
        if(shotting.stopGame == true)
        {
            nvm.enabled = false;
            cc.enabled = false;
            anim.enabled = false;
        }
        else if (shotting.respawnZombie == true && fallen == false)
        {
            nvm.enabled = true;
            cc.enabled = true;
            anim.enabled = true;
        }
        else if (shotting.respawnZombie == false || fallen == true)
        {
            if (fallen == true)
            {
                nvm.enabled = false;
                cc.enabled = false;
                anim.enabled = true;
            }
            else if (fallen == false)
            {
                nvm.enabled = true;
                cc.enabled = true;
                anim.enabled = true;
            }
        }
    }
    
    private void minusHp()
    {
        RaycastHit hit;

        // Casts from the player's position along spawnAmmo's forward direction and matches the hit
        // to this zombie by object name.
        if (Physics.Raycast(player.transform.position, spawnAmmo.transform.forward * 20, out hit))
        {
           
            if (Input.GetMouseButtonDown(0) && hp > 0 && hit.collider.name == gameObject.name)
            {
                // Blood appears at the hit object's x and z, at a random height between 0.8 and
                // 1.7.
                Instantiate(blood, new Vector3(hit.collider.transform.position.x, UnityEngine.Random.Range(0.8f, 1.7f), hit.collider.transform.position.z), blood.transform.rotation);
                hp -= 1;
            }

        }

    }
    
    /// <summary>
    /// Runs every frame in attack range. Each time more than 1.5 s has accumulated, it deals 5
    /// damage and flashes red, so about 15 s in range costs roughly 50 health.
    /// </summary>
    private void timeToHurt()
    {
        
        time += Time.deltaTime;
        if (time > 1.5 && shotting.stopGame == false)
        {
            shotting.minusHealth();
            StartCoroutine("hurtRed");
            time = 0;
        }
    }

    /// <summary>
    /// Holds Shotting.red for 0.1 s, which Shotting turns into the redHurt overlay.
    /// </summary>
    IEnumerator hurtRed()
    {
        shotting.red = true;
        yield return new WaitForSeconds(0.1f);
        shotting.red = false;
    }

    /// <summary>
    /// Restores the zombie at the position captured in Start, with full hp and a new house target.
    /// </summary>
    private void Respawn()
    {
        anim.SetBool("IsDed", false);
        nvm.enabled = true;
        cc.enabled = true;
        numberOfHome = UnityEngine.Random.Range(0, 30);
        nvm.SetDestination(houses[numberOfHome].transform.position);
        transform.position = pos;
        hp = 5;
        fallen = false;
        distanceToPlayer = Vector3.Distance(player.transform.position, transform.position);
    }

    /// <summary>
    /// respawnZombie is checked again after the wait, so a box opened during these 4 s leaves the
    /// zombie down.
    /// </summary>
    IEnumerator timeToRespawn()
    {
        yield return new WaitForSeconds(4f);
        if (shotting.respawnZombie == true)
        {
            Respawn();
        }
    }

    
}
