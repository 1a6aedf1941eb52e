//【 探索の発掘 】
public class AppWebQuestDig : AppWeb
{
}
