/*
 * Drives bullet components through a stepped engine against hand-built scenes. Static helpers make
 * box colliders, creatures whose body child links back to the FishCreature, bullets carrying a
 * Rigidbody, a pooled-bullet factory and a wide screen boundary. Each test first calls
 * GameRun.Start to reset the engine and game state. It then builds its objects, advances time with
 * Engine.Run, and checks positions, active flags, pool reuse and destroy-or-deactivate outcomes.
 * Every PoolingBullet here is armed through Fire, so its flags are set before init and startShoot.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BulletTests
{
	// A trigger box at (x, y): a creature's body (FishCollider child) when identity is given, else a bare box.
	static GameObject Box(string name, float x, float y, float size, Transform parent = null) {
		GameObject _go = new GameObject(name);
		_go.transform.parent = parent;
		_go.transform.position = new Vector3(x, y, 0f);
		_go.AddComponent<BoxCollider>().size = new Vector3(size, size, 1f);
		return _go;
	}

	/// <summary>
	/// The FishCollider on the child points back to the creature, so a hit on the body box reaches
	/// the FishCreature whose identity decides how a bullet treats it; the creature's own object
	/// has no collider.
	/// </summary>
	static FishCreature Creature(ObjectIdentity identity, float x, float y) {
		FishCreature _fish = new GameObject(identity.ToString()).AddComponent<FishCreature>();
		_fish.m_identityObj.Identity = identity;
		Box("Body", x, y, 1f, _fish.transform).AddComponent<FishCollider>().m_fishCreature = _fish;
		return _fish;
	}

	/// <summary>
	/// The Rigidbody is added because Unity reports contacts between colliders only when one of the
	/// pair has one; the 0.2 box reaches 0.1 either side of the bullet's centre.
	/// </summary>
	static T Shot<T>(float x, float y) where T : Component {
		GameObject _go = Box("Bullet", x, y, 0.2f);
		_go.AddComponent<Rigidbody>();
		return _go.AddComponent<T>();
	}

	/// <summary>
	/// Activates the element and sets both deactivate flags before init and startShoot, so the shot
	/// starts with the wanted behaviour; the spawn z of 5 ends up as local z 0 under the zone, as
	/// the first test checks.
	/// </summary>
	static PoolingBullet Fire(PoolingSystem<GameObject> pool, float x, Transform zone, bool onCollide = true, bool onObstacle = true) {
		PoolingBullet _b = pool.GetElement().GetComponent<PoolingBullet>();
		_b.gameObject.SetActive(true);
		_b.m_deactivateOnCollide = onCollide;
		_b.m_deactivateOnCollideObstacle = onObstacle;
		_b.init(pool, new Vector3(x, 0f, 5f), zone);
		_b.startShoot(0f);
		return _b;
	}

	/// <summary>
	/// Each element the factory makes is a PoolingBullet with speed 6, so 0.1 s of engine time
	/// moves it 0.6.
	/// </summary>
	static PoolingSystem<GameObject> Pool() {
		return new PoolingSystem<GameObject>(() => {
			PoolingBullet _b = Shot<PoolingBullet>(0f, 0f);
			_b.speed = 6f;
			return _b.gameObject;
		});
	}

	/// <summary>
	/// A 20 by 1 CameraCollider box centred at (0, y); at y 6 it covers 5.5 to 6.5 in y and -10 to
	/// 10 in x.
	/// </summary>
	static void Boundary(float y) {
		Box("Bound", 0f, y, 1f).AddComponent<CameraCollider>().GetComponent<BoxCollider>().size = new Vector3(20f, 1f, 1f);
	}

	[Fact]
	public void Pooled_bullet_moves_kills_a_fish_returns_to_pool_and_leaves_at_the_boundary() {
		GameRun.Start();
		Transform _zone = new GameObject("Zone").transform;
		FishCreature _fish = Creature(ObjectIdentity.FISH, 0f, 2f);
		Boundary(6f);
		PoolingSystem<GameObject> _pool = Pool();
		PoolingBullet _bullet = Fire(_pool, 0f, _zone);
		Assert.Same(_zone, _bullet.transform.parent);
		Assert.Equal(0f, _bullet.transform.localPosition.z);
		Engine.Run(0.1f);
		Assert.Equal(0.6f, _bullet.transform.position.y, 3);

		// While GameSystem is paused the bullet does not move, so after resuming it is still at
		// 0.6.
		GameSystem.setPause(false);
		Engine.Run(0.5f);
		GameSystem.setResume(false);
		Assert.Equal(0.6f, _bullet.transform.position.y, 3);

		// Half a second more takes it to 3.6, past the fish body spanning 1.5 to 2.5; the hit
		// deactivates both and detaches the bullet from the zone.
		Engine.Run(0.5f);
		Assert.False(_fish.gameObject.activeSelf);
		Assert.False(_bullet.gameObject.activeSelf);
		Assert.Null(_bullet.transform.parent);

		Assert.Same(_bullet, Fire(_pool, 4f, _zone));
		// The released bullet is the next element handed out; from y 0, 0.85 s gives 5.1, with its
		// top edge at 5.2 still short of the boundary at 5.5, and 0.2 s more gives 6.3, inside it,
		// so it is released again.
		Engine.Run(0.85f);
		Assert.True(_bullet.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.False(_bullet.gameObject.activeSelf);
		Assert.Same(_bullet.gameObject, _pool.GetElement());
	}

	[Fact]
	public void Bullet_passes_items_and_stops_at_obstacles_and_fish_as_its_flags_say() {
		GameRun.Start();
		Transform _zone = new GameObject("Zone").transform;
		FishCreature _item = Creature(ObjectIdentity.ITEM, 0f, 1.5f);
		FishCreature _fish = Creature(ObjectIdentity.FISH, 3f, 1.5f);
		FishCreature _rock = Creature(ObjectIdentity.OBSTACLE, 6f, 1.5f);
		FishCreature _rock2 = Creature(ObjectIdentity.OBSTACLE, 9f, 1.5f);
		PoolingSystem<GameObject> _pool = Pool();
		// With both flags on, the bullet passes the item and flies on (0.6 s at speed 6 gives
		// 3.6); with the collide flag off it kills the fish and continues; with only the obstacle
		// flag on it stops at the rock; with both off it removes the second rock and continues.
		PoolingBullet _throughItem = Fire(_pool, 0f, _zone);
		PoolingBullet _throughFish = Fire(_pool, 3f, _zone, false);
		PoolingBullet _stopped = Fire(_pool, 6f, _zone, false);
		PoolingBullet _throughRock = Fire(_pool, 9f, _zone, false, false);
		Engine.Run(0.6f);
		Assert.True(_item.gameObject.activeSelf);
		Assert.True(_throughItem.gameObject.activeSelf);
		Assert.False(_fish.gameObject.activeSelf);
		Assert.True(_throughFish.gameObject.activeSelf);
		Assert.False(_rock.gameObject.activeSelf);
		Assert.False(_stopped.gameObject.activeSelf);
		Assert.False(_rock2.gameObject.activeSelf);
		Assert.True(_throughRock.gameObject.activeSelf);
		Assert.Equal(3.6f, _throughItem.transform.position.y, 2);
	}

	[Fact]
	public void Auto_bullet_activates_on_init_and_is_released_on_a_kill_or_the_boundary() {
		GameRun.Start();
		// The fish box spans 0 to 1 in y and the bullet at the origin spans -0.1 to 0.1, so they
		// overlap from the first step.
		FishCreature _fish = Creature(ObjectIdentity.FISH, 0f, 0.5f);
		Boundary(3.5f);
		List<GameObject> _made = new List<GameObject>();
		PoolingSystem<GameObject> _pool = new PoolingSystem<GameObject>(() => {
			AutoBullet _a = Shot<AutoBullet>(0f, 0f);
			_a.gameObject.SetActive(false);
			_made.Add(_a.gameObject);
			return _a.gameObject;
		});
		// The factory leaves the bullet inactive; init activates it and sets its local z to 0.01
		// rather than the given 1.
		AutoBullet _auto = _pool.GetElement().GetComponent<AutoBullet>();
		_auto.init(_pool, new Vector3(0f, 0f, 1f), null, false);
		Assert.True(_auto.gameObject.activeSelf);
		Assert.Equal(0.01f, _auto.transform.localPosition.z, 4);
		Engine.Run(0.1f);
		Assert.False(_fish.gameObject.activeSelf);
		Assert.False(_auto.gameObject.activeSelf);
		Assert.Same(_auto.gameObject, _pool.GetElement());

		// Spawned at y 3, the bullet already overlaps the boundary covering 3 to 4, so one step
		// releases it; the factory ran only once over both shots.
		_auto.init(_pool, new Vector3(5f, 3f, 0f), null, false);
		Engine.Run(0.1f);
		Assert.False(_auto.gameObject.activeSelf);
		Assert.Same(_auto.gameObject, _pool.GetElement());
		Assert.Single(_made);
	}

	[Fact]
	public void Apply_damage_calls_back_with_the_creature_then_deactivates_or_destroys() {
		GameRun.Start();
		FishCreature _fish = Creature(ObjectIdentity.FISH, 0f, 0f);
		FishCreature _rock = Creature(ObjectIdentity.OBSTACLE, 5f, 0f);
		Creature(ObjectIdentity.ITEM, 10f, 0f);
		List<FishCreature> _hits = new List<FishCreature>();
		// The callback receives the fish, then the rock, and never the item; m_destroyIsDeactivate
		// turns the destroy into a deactivation, so that object still exists while the destroyed
		// one compares equal to null.
		ApplyDamage _deact = Shot<ApplyDamage>(0f, 0f), _destroy = Shot<ApplyDamage>(5f, 0f), _onItem = Shot<ApplyDamage>(10f, 0f);
		foreach(ApplyDamage _d in new[] { _deact, _destroy, _onItem }) {
			_d.m_destroyOnCollide = true;
			_d.m_OnDestroyingWithCollideCreature = _hits.Add;
		}
		_deact.m_destroyIsDeactivate = true;
		Engine.Run(0.1f);
		Assert.Equal(new[] { _fish, _rock }, _hits.ToArray());
		Assert.False(_deact.gameObject.activeSelf);
		Assert.False(_deact.gameObject == null);
		Assert.True(_destroy.gameObject == null);
		Assert.True(_onItem.gameObject.activeSelf);
	}

	[Fact]
	public void Obstacle_remover_goes_on_an_obstacle_only_and_screen_bullet_at_the_boundary() {
		GameRun.Start();
		Creature(ObjectIdentity.FISH, 0f, 0f);
		FishCreature _rock = Creature(ObjectIdentity.OBSTACLE, 5f, 0f);
		Creature(ObjectIdentity.OBSTACLE, 10f, 0f);
		// A DestroyOnCollideObstacle ignores the fish, removes the rock and destroys itself; with
		// m_deactivate set it is only deactivated.
		DestroyOnCollideObstacle _onFish = Shot<DestroyOnCollideObstacle>(0f, 0f), _gone = Shot<DestroyOnCollideObstacle>(5f, 0f);
		DestroyOnCollideObstacle _off = Shot<DestroyOnCollideObstacle>(10f, 0f);
		_off.m_deactivate = true;
		// The boundary at y 20 covers 19.5 to 20.5, so the screen bullet at 18 (17.9 to 18.1)
		// stays until it is moved to 19.5 (19.4 to 19.6); the plain Bullet with velocity 0.05 goes
		// from 16 to 17.5 in 0.5 s.
		Boundary(20f);
		BulletNoOffsetScreen _screen = Shot<BulletNoOffsetScreen>(0f, 18f);
		Bullet _moving = Shot<Bullet>(0f, 16f);
		_moving.velocity = 0.05f;
		Engine.Run(0.5f);
		Assert.True(_onFish.gameObject.activeSelf);
		Assert.False(_rock.gameObject.activeSelf);
		Assert.True(_gone.gameObject == null);
		Assert.False(_off.gameObject.activeSelf);
		Assert.True(_screen.gameObject.activeSelf);
		Assert.Equal(17.5f, _moving.transform.position.y, 2);
		_screen.transform.position = new Vector3(0f, 19.5f, 0f);
		Engine.Run(0.1f);
		Assert.False(_screen.gameObject.activeSelf);
	}
}
