/// <summary>
/// Counts the queries of a job that were started and finished.
/// </summary>
public class MultiProgressTracker
{
    private int m_queries;
    private int m_started;
    private int m_finished;

    public void SetupNewQueries(int count)
    {
        m_queries = count;
        m_started = 0;
        m_finished = 0;
    }

    public void StartQuery(int id) { m_started++; }
    public void FinishQuery(int id) { m_finished++; }
}
