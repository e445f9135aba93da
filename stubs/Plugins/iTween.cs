// Stand-in for iTween: only the ease types the game names (the game's own TweenManager does the tweening).
public class iTween
{
    public enum EaseType { easeInOutSine, easeOutExpo, easeInBack }
}
