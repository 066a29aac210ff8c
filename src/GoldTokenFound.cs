/*
 * Moves a token sprite with random sideways drift, spin and a changing vertical acceleration, and
 * fades it out before despawning into "BoardItems". Animate must run first, since it caches the
 * SpriteRenderer that Update uses. It also picks the Gold or Metal sprite, randomises drift, spin
 * and the YMax threshold, resets the state, and runs one Update immediately.
 */
using UnityEngine;
using PathologicalGames;

public class GoldTokenFound : MonoBehaviour {

    public Sprite Gold;
    public Sprite Metal;

    public LevelGoal Destino;
    public float Lerp = 0;
    SpriteRenderer sprite;
    float YMax;
    float Accel;
    float RandomPosition;
    float YRot;
    float XRot;
    bool PullDown = false;
    public Vector3 OriginalPosition;

    void Update () {
        // Lerp grows by 0.2 per second, so the sprite is fully transparent and despawned after 5
        // seconds.
        Lerp += Time.deltaTime * 0.2f;

        sprite.color = Color.Lerp(Color.white, new Color32(255, 255, 255, 0), Lerp);
        if (Lerp >= 1f)
        {
            Completed();
        }

        this.transform.position = new Vector3( this.transform.position.x + RandomPosition * Time.deltaTime * 5f, this.transform.position.y + Accel * Time.deltaTime, this.transform.position.z);

        this.transform.Rotate((XRot * Time.deltaTime), (YRot * Time.deltaTime), 0);

        // Accel gains 2200 per second while PullDown is false and loses 2720 per second always.
        // PullDown turns true once the y position passes YMax.
        if (!PullDown)
        {
            Accel += 550f * Time.deltaTime * 4f;
        }
        if (this.transform.position.y > YMax)
        {
            PullDown = true;
        }
        Accel -= 680f * Time.deltaTime * 4f;
    }

    public void Animate(bool _metal)
    {
        OriginalPosition = this.gameObject.transform.position;
        sprite = this.gameObject.GetComponent<SpriteRenderer>();
        sprite.sprite = (_metal ? Metal : Gold);

        this.gameObject.transform.localScale = Vector3.one;

        Lerp = 0;
        RandomPosition = Random.Range(-40, 40);
        XRot = Random.Range(-150, 150);
        YRot = Random.Range(-150, 150);
        PullDown = false;
        
        YMax = this.transform.position.y + Random.Range(50, 150);
        Accel = 0;

        // Running Update here applies the first step of fade and motion in the same frame as the
        // spawn.
        Update();
    }

    void Completed()
    {
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
