using UnityEngine;

public partial class Snowman : Enemy {

}
