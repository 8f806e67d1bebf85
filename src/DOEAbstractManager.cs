// A manager that DOE executables report the start and stop of their runs to.
public interface DOEAbstractManager
{
	void DOEStarted(DOEExecutable executable);
	void DOEStoped(DOEExecutable executable);
	void ManagerOfDOEExecutableChanged(DOEExecutable executable);
}
