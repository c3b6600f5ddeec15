// Field type of FBUserLevelScore.m_user; nothing reads its members.
public class fbUser
{
}
