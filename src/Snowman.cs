using UnityEngine;

public class Snowman : Enemy {

}
