using UnityEngine;

/// <summary>
/// A falling particle. It gets its grid column and row when it enters a Check trigger, then glides
/// to that cell.
/// </summary>
public class Item : MonoBehaviour
{
    public int itemRow;                                 // location in 2D map
    public int itemColumn;                              // location in 2D map
    public int rank;                                    // the smaller, the better

    public float speed = 60f;                           // item moving speed

    public Vector3 destination;                         // its target checkpoint
    public Color currentColor;                          // color of the item
    public bool hasCheck = false;                       // whether location defined
    public bool hasArrived;                             // whether arrive its destination

    private GameController controller;                  // emm, representative

    void Start()
    {
        currentColor = transform.GetComponent<SpriteRenderer>().color;  // get the item color
    }

    void OnEnable()
    {
        this.controller = GameController.instance;      // locate controller
    }

    void FixedUpdate()
    {
        // The Rigidbody2D exists only until the item is stored, so this branch is the free fall
        // and the else branch is the move into a cell.
        if (GetComponent<Rigidbody2D>())                                // debris are easier to move
        {
            transform.Translate(Vector3.down * Time.deltaTime * speed);
        }
        else
        {
            // For example, column 2 and row 0 give (0, -360, -1); cells are 60 units apart.
            destination = new Vector3(-5 * 24f + 60 * itemColumn, -420f + 60 * (itemRow + 1), -1);
            transform.position = Vector3.MoveTowards(gameObject.transform.position, destination, speed * Time.deltaTime);
        }

        // An exact Vector3 comparison, which MoveTowards does reach exactly once the remaining
        // distance is within one step.
        if (transform.position == destination)                          // test whether arrive its destination
        {
            hasArrived = true;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // hasCheck keeps an item from being counted twice if it crosses more checkpoints.
        if (hasCheck == false && other.gameObject.tag == "Check")                       // only when the location not defined
        {
            Vector3 temp = transform.position;
            temp.x = other.transform.position.x;
            transform.position = temp;                                                  // define the position

            hasCheck = true;

            // The checkpoint's object name must be its column number, 0 to 4; if parsing fails the
            // column is 0.
            int.TryParse(other.gameObject.name, out itemColumn);
            controller.rowCount[itemColumn]++;                                          // item amount increased
            // Taking the row from the incremented count puts each new item directly on top of its
            // column.
            itemRow = controller.rowCount[itemColumn] - 1;                              // item rows should be correct

            controller.ranks[itemColumn, itemRow] = rank;                               // change information in 2D map

            controller.allItems[itemColumn, itemRow] = this;                            // store the item object

            if (rank == 4)                                                              // grey item amount calculator
            {
                controller.greyNum++;
            }

            // Removing the body switches FixedUpdate to the positioning branch and stops further
            // physics contacts.
            Destroy(GetComponent<Rigidbody2D>());
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Item" && controller.overlay == true)
            controller.shouldOver = true;
    }
}
