/*
 * Has only an empty constructor, so the type itself carries the meaning.
 */
namespace SmartHeater
{
    public class ResumeMessage
    {
        public ResumeMessage()
        {
        }
    }
}
