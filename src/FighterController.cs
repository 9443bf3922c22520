/*
 * Drives the player fighter: Update stores the axis input, and FixedUpdate turns it into a clamped
 * physics move. Debris struck from below is destroyed and counted on the shared GameController,
 * while touching an Item sets or clears that controller's overlay flag.
 */
using UnityEngine;

public class FighterController : MonoBehaviour
{
    public float speed = 90f;
    public float xMax, xMin, yMax, yMin;
    Rigidbody2D rigidbody2d;
    Vector2 currentInput;
    GameController controller;

    void Start()
    {
        rigidbody2d = GetComponent<Rigidbody2D>();

        this.controller = GameController.instance;
    }

    void Update()
    {
        float moveX = Input.GetAxis("Horizontal");
        float moveY = Input.GetAxis("Vertical");

        currentInput = new Vector2(moveX, moveY);
    }

    void FixedUpdate()
    {
        Vector2 position = rigidbody2d.position;
        // Time.deltaTime read in FixedUpdate gives the fixed step, so speed is in units per
        // second.
        position += currentInput * speed * Time.deltaTime;

        Vector2 center = new Vector2(0, 0);

        // Rewritten every step, so values set on these public fields are replaced; the fighter
        // stays within ±103 horizontally and ±47 vertically of the origin.
        xMin = center.x - 103f;
        xMax = center.x + 103f;

        yMin = center.y - 47f;
        yMax = center.y + 47f;

        rigidbody2d.MovePosition(new Vector2(Mathf.Clamp(position.x, xMin, xMax), Mathf.Clamp(position.y, yMin, yMax)));
    }

    void OnCollisionEnter2D(Collision2D collision) // collide with debris
    {
        Vector3 pos = transform.position;
        Vector3 hitPos = collision.collider.ClosestPoint(pos);

        // Counts only a contact point above the fighter's position and within 32 units of it
        // horizontally.
        if (hitPos.x > pos.x - 32f && hitPos.x < pos.x + 32f && hitPos.y > pos.y && collision.gameObject.tag == "Debris")
        {
            Destroy(collision.gameObject);

            controller.DHNum++;
            controller.DHtext.text = controller.DHNum.ToString();
            controller.score += 10;
        }
    }

    void OnCollisionStay2D(Collision2D collision)   // not move forward if blocked
    {
        if (collision.gameObject.tag == "Item")
        {
            controller.overlay = true;
        }
    }

    void OnCollisionExit2D(Collision2D collision)   // can move forward
    {
        if (collision.gameObject.tag == "Item")
        {
            controller.overlay = false;
        }
    }
}
