// Something a DOE manager runs; Source is the manager its next run reports to.
public interface DOEExecutable
{
	DOEAbstractManager Source { get; set; }
}
