/*
 * Empty subclass of Pushwoosh that adds no members of its own.
 */
using UnityEngine;





public class PushNotificationsWP8 : Pushwoosh {

}
