/*
 * Plain payload classes with string properties and no behavior. Each one carries uid and platform,
 * and all except LoginClientRC also carry game_id, game_name and game_platform. Every value is a
 * string, times included, so callers format timestamps before assigning them. A name-based
 * serializer such as Newtonsoft.Json would write the snake_case property names as keys, so
 * renaming a property changes that output.
 */
namespace CP.MainFrame.Module.Public.Model
{
    /// <summary>
    /// Game-start record keyed by room_id with a generic timestamp.
    /// </summary>
    public class TSStartGameRsp
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string room_id { get; set; }
        public string timestamp { get; set; }
    }

    /// <summary>
    /// Has exactly the same properties as TSStartGameRsp, so both can be filled from the same
    /// values.
    /// </summary>
    public class TSStreamPulled
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string room_id { get; set; }
        public string timestamp { get; set; }
    }

    /// <summary>
    /// Smallest record: only uid, platform and login_time, with no game fields.
    /// </summary>
    public class LoginClientRC
    {
        public string uid { get; set; }
        public string platform { get; set; }
        public string login_time { get; set; }
    }

    /// <summary>
    /// Session-keyed record. It has the same shape as QueueStartQPRC, QSTQueuePopupRC,
    /// QueueEnterGameRC, QueueOutRC and QSQueuePopupRC, except for its last time property, whose
    /// name differs in each class.
    /// </summary>
    public class QueueSuccessRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string session_id { get; set; }
        public string queue_success_quitconfirm_time { get; set; }
    }

    public class QueueStartQPRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string session_id { get; set; }
        public string queuestart_time { get; set; }
    }

    public class QSTQueuePopupRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string session_id { get; set; }
        public string queue_success_timeout_time { get; set; }
    }

    public class QueueEnterGameRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string session_id { get; set; }
        public string queue_success_entergame_time { get; set; }
    }

    /// <summary>
    /// Only this class adds game_startfrom. Like the TS classes, it is keyed by room_id and not by
    /// session_id.
    /// </summary>
    public class StartUpRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string game_startup_time { get; set; }
        public string game_startfrom { get; set; }
        public string room_id { get; set; }
    }
    /// <summary>
    /// Holds queueout_confirm_time in the slot where its session-keyed siblings keep their own time
    /// property.
    /// </summary>
    public class QueueOutRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string session_id { get; set; }
        public string queueout_confirm_time { get; set; }
    }

    public class QSQueuePopupRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string session_id { get; set; }
        public string queue_success_time { get; set; }
    }

    /// <summary>
    /// Room-keyed record with no time field; IdCheckRC and StartShowSuccessRC have exactly these
    /// properties too.
    /// </summary>
    public class StartShowRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string room_id { get; set; }
    }
    public class IdCheckRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string room_id { get; set; }
    }
    public class StartShowSuccessRC
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string room_id { get; set; }
    }

}
