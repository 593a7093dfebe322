/*
 * Tests query extension helpers against an in-memory EF Core database seeded with one customer who
 * has two orders, plus one order with no customer. Materialize loads entities whole or with only
 * the properties named by a selection. It can also fill navigation properties from a separately
 * loaded include and run post processors per entity. Other helpers copy projected columns into
 * fresh entities and cut customer-to-orders reference cycles left by Include chains.
 */
using Microsoft.EntityFrameworkCore;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.DynamicQuery;
using ZENSANIA.EntityHelpers.Extensions;
using ZENSANIA.EntityHelpers.Model;

namespace Backend.Tests.Part015
{
    public class Customer
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public List<Order> Orders { get; set; }
    }

    public class Order
    {
        public Guid Id { get; set; }
        public string Number { get; set; }
        public decimal Amount { get; set; }
        public Guid? CustomerId { get; set; }
        public Customer Customer { get; set; }
    }

    public class ShopContext : DbContext
    {
        public DbSet<Customer> Customers { get; set; }
        public DbSet<Order> Orders { get; set; }

        /// <summary>
        /// A new database name per context keeps each test's data apart, because in-memory
        /// databases with the same name share one store.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder options) => options.UseInMemoryDatabase(Guid.NewGuid().ToString());

        public static ShopContext Create()
        {
            var context = new ShopContext();
            var anna = new Customer { Id = Guid.NewGuid(), Name = "Anna" };
            context.Customers.Add(anna);
            context.Orders.Add(new Order { Id = Guid.NewGuid(), Number = "A1", Amount = 10, Customer = anna });
            context.Orders.Add(new Order { Id = Guid.NewGuid(), Number = "A2", Amount = 20, Customer = anna });
            // B1 has no customer, so its CustomerId stays null. The tests use it to check null
            // foreign keys.
            context.Orders.Add(new Order { Id = Guid.NewGuid(), Number = "B1", Amount = 30 });
            context.SaveChanges();
            // Clearing the tracker drops the seeded instances, so queries in tests build new
            // objects instead of returning the ones added here.
            context.ChangeTracker.Clear();
            return context;
        }
    }

    public class EntityHelpersTests
    {
        [Fact]
        public async Task Materialize_with_selection_fills_only_selected_columns()
        {
            using var context = ShopContext.Create();
            // Only Number and Amount are read. Id stays Guid.Empty on every result, which is how
            // the assert detects partial loading.
            var orders = await context.Orders.OrderBy(x => x.Number).Materialize(x => new { x.Number, x.Amount });

            Assert.Equal(new[] { "A1", "A2", "B1" }, orders.Select(x => x.Number));
            // Ordered by Number, index 2 is B1, whose amount is 30.
            Assert.Equal(30, orders[2].Amount);
            Assert.All(orders, x => Assert.Equal(Guid.Empty, x.Id));

            // Names that are no property of the entity load whole entities, as no selection does.
            Assert.Equal(3, (await context.Orders.Materialize(new PropertySelection { Properties = ["Nope"] })).Count(x => x.Id != Guid.Empty));
        }

        [Fact]
        public async Task Materialize_and_includes_reject_unsupported_selectors()
        {
            using var context = ShopContext.Create();
            // A selector that returns a single member instead of an object is refused with
            // ArgumentException. CreateSingle throws a plain Exception when the foreign key
            // selector (a string) does not match the Guid key of the included set.
            await Assert.ThrowsAsync<ArgumentException>(() => context.Orders.Materialize(x => x.Number));
            await Assert.ThrowsAsync<Exception>(() => QueryInclude.CreateSingle(context.Orders, x => x.Number, x => x.Customer, context.Customers, c => c.Id));
        }

        [Fact]
        public async Task Materialize_with_include_sets_destination_and_runs_post_processors()
        {
            using var context = ShopContext.Create();
            IQueryable<Order> query = context.Orders.AsNoTracking();
            // The include reads customers by the orders' CustomerId values and keys them by Id in
            // its Dictionary.
            var include = await QueryInclude.CreateSingle(query, x => x.CustomerId, x => x.Customer, context.Customers.AsNoTracking(), c => c.Id);
            var seen = new List<string>();
            var post = new QueryPostProcessor<Order>(o => { seen.Add(o.Number); return Task.FromResult<Result>(new Ok()); });

            var orders = await query.OrderBy(x => x.Number).Materialize([include], [post]);

            // Both A orders share one customer and B1 has none, so the dictionary holds one entry
            // and both A orders get the same Customer instance.
            Assert.Single(include.Dictionary);
            Assert.Equal("Anna", orders[0].Customer.Name);
            Assert.Same(orders[0].Customer, orders[1].Customer);
            Assert.Null(orders[2].Customer);
            // The post processor runs once per entity, in query order.
            Assert.Equal(new[] { "A1", "A2", "B1" }, seen);
        }

        [Fact]
        public async Task ToListWithSelect_copies_projected_properties_into_new_entities()
        {
            using var context = ShopContext.Create();
            // Results are new Order objects with only the projected properties copied. Ordered by
            // amount, descending: B1 (30) comes first with a null CustomerId, and A2 (20) is
            // second with its customer id and Amount left at 0.
            var orders = await context.Orders.OrderByDescending(x => x.Amount).ToListWithSelectAsync(x => new { x.Number, x.CustomerId });

            Assert.Equal("B1", orders[0].Number);
            Assert.Null(orders[0].CustomerId);
            Assert.NotNull(orders[1].CustomerId);
            Assert.Equal(0, orders[1].Amount);
        }

        [Fact]
        public async Task ResolveReferenceLoop_cuts_navigations_below_the_included_level()
        {
            using var context = ShopContext.Create();
            var query = context.Orders.Include(x => x.Customer).ThenInclude(c => c.Orders).Where(x => x.CustomerId != null);
            var orders = await query.ToListAsync();
            // Include followed by ThenInclude loads Customer.Orders, a loop back to the orders.
            Assert.NotNull(orders[0].Customer.Orders);

            // Passing the query tells the helper how deep the includes go. Navigations below
            // Customer are set to null while Customer itself stays.
            orders.ResolveReferenceLoop(query, context);

            Assert.All(orders, x => Assert.Equal("Anna", x.Customer.Name));
            Assert.All(orders, x => Assert.Null(x.Customer.Orders));

            // The string Include and the context-only overload do the same for a single entity,
            // cutting Orders below the root.
            var customer = await context.Customers.Include("Orders").FirstAsync();
            customer.ResolveReferenceLoop(context);
            Assert.Null(customer.Orders);
        }
    }
}
